// Stand-in for the framework's Belnetor.Framework.Services.Events namespace; not the real code.
namespace Belnetor.Framework.Services.Events
{
    public interface IEventAgency
    {
    }

    internal sealed class EventAgency : IEventAgency
    {
    }
}
