// Stand-in for the maker's general library uneX.Hurricane.Xaml (not to be had): view model base.
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace uneX.Hurricane.Xaml
{
    /// <summary>
    /// Base of the view models: raises <see cref="PropertyChanged"/> by name, by caller or by expression.
    /// </summary>
    public abstract class ViewModel<T> : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void Notify([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void Notify<TProperty>(Expression<Func<TProperty>> property)
        {
            var body = property.Body as MemberExpression ?? (MemberExpression)((UnaryExpression)property.Body).Operand;
            Notify(body.Member.Name);
        }
    }
}
