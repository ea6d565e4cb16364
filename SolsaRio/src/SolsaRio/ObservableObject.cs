/*
 * Gives derived classes INotifyPropertyChanged support: calling OnPropertyChanged inside a
 * property setter raises PropertyChanged, and CallerMemberName supplies that property's name
 * automatically.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using SolsaRio.Annotations;

namespace SolsaRio
{
    public abstract class ObservableObject : INotifyPropertyChanged
    {
        /// <inheritdoc />
        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
