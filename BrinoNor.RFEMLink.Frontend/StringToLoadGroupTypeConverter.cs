/*
 * Maps a LoadGroupType value to a bool for each parameter string, so several bool-bound controls
 * can share one enum property. Convert reports whether the value matches that control's parameter.
 * ConvertBack turns a checked control back into the matching enum value.
 */
using System;
using System.Windows.Data;
using WeldeFen.Base.Enums;

namespace BrinoNor.RFEMLink.Frontend
{
    public class StringToLoadGroupTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var parameterString = (string)parameter;
            // This is true only when the value and the parameter agree, e.g. LoadCombination with
            // "load_combination". Any other pairing, including an unknown parameter, yields false.
            if ((LoadGroupType)value == LoadGroupType.LoadCase && parameterString == "load_case"){
                return true; 
            }
            else if ((LoadGroupType)value == LoadGroupType.LoadCombination && parameterString == "load_combination"){
                return true ;
            }
            else if ((LoadGroupType)value == LoadGroupType.ResultCombination && parameterString == "result_combination"){
                return true;
            }
            else
            {
                return false;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var boolValue = (bool)value;
            var parameterString = parameter as string;
            // An unchecked control returns Binding.DoNothing, so the source keeps the value
            // written by the control that became checked.
            if (boolValue)
          {
                if (parameterString == "load_case")
                {
                    return LoadGroupType.LoadCase;
                }
                else if (parameterString == "load_combination")
                {
                    return LoadGroupType.LoadCombination;
                }
                else
                {
                    // Any parameter other than the two above, null included, maps to
                    // ResultCombination.
                    return LoadGroupType.ResultCombination;
                }
            }
            else
            {
                return Binding.DoNothing;
            }

        }
    }
}
