// Small working replacement for MvvmCross's MvxViewModel (MvvmCross is not served here):
// property change notification over CommunityToolkit.Mvvm's ObservableObject, with the raise calls this repo makes.
using System;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using CommunityToolkit.Mvvm.ComponentModel;

namespace MvvmCross.ViewModels
{
    public abstract class MvxViewModel : ObservableObject
    {
        public void RaisePropertyChanged([CallerMemberName] string whichProperty = "")
        {
            OnPropertyChanged(whichProperty);
        }

        public void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            var body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
            RaisePropertyChanged(((MemberExpression)body).Member.Name);
        }

        public void RaisePropertyChanging([CallerMemberName] string whichProperty = "")
        {
            OnPropertyChanging(whichProperty);
        }
    }
}

namespace MvvmCross
{
    // The repo opens this namespace (using MvvmCross;) without using any of its members.
    internal static class MvxNamespace
    {
    }
}
