/*
 * Gives view models a PropertyChanged event and two protected helpers that raise it with this as
 * sender, either from prepared event args or from a property name.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Common.ComponentModel
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, e);
            }
        }

        /// <summary>
        /// Called bare from a property setter, the compiler passes that property's name.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberNameAttribute] string propertyName = "")
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
