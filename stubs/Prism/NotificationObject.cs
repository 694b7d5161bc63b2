// Stand-in for Prism 4 (Microsoft.Practices.Prism.ViewModel.NotificationObject): written for this project, only the members ZenreVex calls.
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Microsoft.Practices.Prism.ViewModel
{
    public abstract class NotificationObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raises PropertyChanged for the property named by the expression, e.g. () => Name.
        /// </summary>
        protected void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            if (!(propertyExpression?.Body is MemberExpression member))
            {
                throw new ArgumentException("The expression must name a property.", nameof(propertyExpression));
            }
            RaisePropertyChanged(member.Member.Name);
        }
    }
}
