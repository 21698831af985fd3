/*
 * Exposes a value, its names and three Unit and three UnitSup strings as dependency properties of
 * a user control, so XAML can bind to them. Every property is registered without metadata, so each
 * starts as null and no callback runs when it changes. Showing them is left to the control's XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace WeldeFen.App.UserControls;
/// <summary>
/// Interaction logic for ValueBox.xaml
/// </summary>
public partial class ValueBox : UserControl
{
    /// <summary>
    /// Typed object so any value can be bound, such as a double or a string; the other nine
    /// properties are strings.
    /// </summary>
    public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(object), typeof(ValueBox));
    /// <summary>
    /// Each registered name must stay equal to its wrapper property's name, because XAML finds the
    /// property by that name.
    /// </summary>
    public static readonly DependencyProperty ValueNameProperty = DependencyProperty.Register("ValueName", typeof(string), typeof(ValueBox));
    public static readonly DependencyProperty ValueNameSubProperty = DependencyProperty.Register("ValueNameSub", typeof(string), typeof(ValueBox));
    public static readonly DependencyProperty ValueName2Property = DependencyProperty.Register("ValueName2", typeof(string), typeof(ValueBox));
    public static readonly DependencyProperty Unit1Property = DependencyProperty.Register("Unit1", typeof(string), typeof(ValueBox));
    public static readonly DependencyProperty Unit2Property = DependencyProperty.Register("Unit2", typeof(string), typeof(ValueBox));
    public static readonly DependencyProperty Unit3Property = DependencyProperty.Register("Unit3", typeof(string), typeof(ValueBox));
    public static readonly DependencyProperty UnitSup1Property = DependencyProperty.Register("UnitSup1", typeof(string), typeof(ValueBox));
    public static readonly DependencyProperty UnitSup2Property = DependencyProperty.Register("UnitSup2", typeof(string), typeof(ValueBox));
    public static readonly DependencyProperty UnitSup3Property = DependencyProperty.Register("UnitSup3", typeof(string), typeof(ValueBox));

    public ValueBox()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The wrappers only call GetValue and SetValue. Bindings set the dependency property directly,
    /// so logic added to these setters would be skipped.
    /// </summary>
    public object Value
    {
        get => GetValue(ValueProperty);
        set => SetValue(ValueProperty, value);
    }

    public string ValueName
    {
        // The cast yields null while unset, since the registration gives a null default.
        get => (string)GetValue(ValueNameProperty);
        set => SetValue(ValueNameProperty, value);
    }

    public string ValueNameSub
    {
        get => (string)GetValue(ValueNameSubProperty);
        set => SetValue(ValueNameSubProperty, value);

     }

    public string ValueName2
    {
        get => (string)GetValue(ValueName2Property);
        set => SetValue(ValueName2Property, value);
    }

    public string Unit1
    {
        get => (string)GetValue(Unit1Property);
        set => SetValue(Unit1Property, value);
    }

    public string Unit2
    {
        get => (string)GetValue(Unit2Property);
        set => SetValue(Unit2Property, value);
    }

    public string Unit3
    {
        get => (string)GetValue(Unit3Property);
        set => SetValue(Unit3Property, value);
    }

    public string UnitSup1
    {
        get => (string)GetValue(UnitSup1Property);
        set => SetValue(UnitSup1Property, value);
    }

    public string UnitSup2
    {
        get => (string)GetValue(UnitSup2Property);
        set => SetValue(UnitSup2Property, value);
    }

    public string UnitSup3
    {
        get => (string)GetValue(UnitSup3Property);
        set => SetValue(UnitSup3Property, value);
    }
}
