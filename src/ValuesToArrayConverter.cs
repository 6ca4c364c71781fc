using System;
using System.Globalization;
using System.Windows.Data;

namespace Belnetor.Viewer;

/// <summary>
/// Gives the values of a multi-binding as one array: a command parameter made of several values,
/// such as the two-element form of CommonCommands.DeleteDocumentMru, which XAML can't build.
/// </summary>
public sealed class ValuesToArrayConverter : IMultiValueConverter
{
    #region Methods

    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        return values.Clone();
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }

    #endregion
}
