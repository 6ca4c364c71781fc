using System;
using System.Linq.Expressions;

namespace Belnetor.Viewer;

/// <summary>
/// Helpers shared by the viewer's view models.
/// </summary>
public static class Utilities
{
    #region Methods

    /// <summary>
    /// The name of the property that the expression ends in: () => a.B.C gives "C".
    /// </summary>
    public static string ExtractPropertyName<T>(Expression<Func<T>> propertyExpression)
    {
        return ((MemberExpression)propertyExpression.Body).Member.Name;
    }

    #endregion
}
