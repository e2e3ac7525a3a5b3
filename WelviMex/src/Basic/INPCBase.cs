/*
 * Serializable base class for change notification. Its handler field is updated lock-free, and
 * changeProperty and OnPropertyChanged raise the event from a snapshot of that field.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace WelviMex.Basic
{
    [Serializable]
    public class INPCBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Handlers are excluded from serialization, so a deserialized object starts with no
        /// subscribers.
        /// </summary>
        [NonSerialized]
        PropertyChangedEventHandler propertyChanged;

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Compare-and-swap loop: if another thread replaced the delegate between the read
                // and the exchange, the combine is retried on the newer value so no subscription
                // is lost.
                PropertyChangedEventHandler prevHandler = this.propertyChanged;
                PropertyChangedEventHandler oldHandler;
                do
                {
                    oldHandler = prevHandler;
                    var newHandler = (PropertyChangedEventHandler)Delegate.Combine(oldHandler, value);
                    prevHandler = System.Threading.Interlocked.CompareExchange(
                       ref this.propertyChanged, newHandler, oldHandler);
                } while (!ReferenceEquals(prevHandler, oldHandler));
            }

            remove
            {
                PropertyChangedEventHandler prevHandler = this.propertyChanged;
                PropertyChangedEventHandler oldHandler;
                do
                {
                    oldHandler = prevHandler;
                    // Same retry pattern as add, so concurrent removals and additions don't
                    // overwrite each other.
                    var newHandler = (PropertyChangedEventHandler)Delegate.Remove(oldHandler, value);
                    prevHandler = System.Threading.Interlocked.CompareExchange(
                       ref this.propertyChanged, newHandler, oldHandler);
                } while (!ReferenceEquals(prevHandler, oldHandler));
            }
        }


        

        protected bool changeProperty<T>(
         ref T field,
         T value,
         System.Collections.Generic.IEqualityComparer<T> comparer = null,
         [CallerMemberName] string propertyName = null)
        {
            // Passes the current delegate, so handlers subscribed after this read are not notified
            // for this change.
            return ExtensionHelper.ChangeProperty(this.propertyChanged, ref field, value, this, comparer, propertyName);
        }


        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {

            // Copying to a local prevents a removal between the null check and the invoke from
            // causing a null call.
            var handler = this.propertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
