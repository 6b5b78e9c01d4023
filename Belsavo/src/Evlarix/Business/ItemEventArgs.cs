using System;
using Evlarix.Business; 

namespace Evlarix.Business
{
    /// <summary>
    /// Event argument before deleting a business object during delete action.
    /// </summary>
    public class DeletingEventArgs : System.ComponentModel.CancelEventArgs
    {
    }

    /// <summary>
    /// Event argument after deleting a business object.
    /// </summary>
    public class DeletedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Event argument after deletion failed.
    /// </summary>
    public class DeleteFailedEventArgs : System.IO.ErrorEventArgs
    {
        /// <summary>
        /// The exception is reachable through GetException() of the ErrorEventArgs base.
        /// </summary>
        public DeleteFailedEventArgs(Exception exception) : base(exception) { }
    }

    /// <summary>
    /// Event argument before saving a business object during save action.
    /// </summary>
    public class SavingEventArgs : System.ComponentModel.CancelEventArgs { }

    /// <summary>
    /// Event argument after saving a business object during a save event.
    /// </summary>
    public class SavedEventArgs : EventArgs { }

    /// <summary>
    /// Event argument after saving failed during a save event.
    /// </summary>
    public class SaveFailedEventArgs : System.IO.ErrorEventArgs
    {
        /// <summary>
        /// The exception is reachable through GetException() of the ErrorEventArgs base.
        /// </summary>
        public SaveFailedEventArgs(Exception exception) : base(exception) { }
    }

    /// <summary>
    /// Changed business object state.
    /// </summary>
    public class ItemStateChangedEventArgs : EventArgs
    {
        private ItemState oldState;
        private ItemState newState;

        /// <summary>
        /// Both states are kept as given; equal old and new states are not rejected.
        /// </summary>
        public ItemStateChangedEventArgs(ItemState oldState, ItemState newState)
        {
            OldState = oldState;
            NewState = newState;
        }

        public ItemState OldState
        {
            get
            {
                return this.oldState;
            }
            set
            {
                this.oldState = value;
            }
        }

        public ItemState NewState
        {
            get
            {
                return this.newState;
            }
            set
            {
                this.newState = value;
            }
        }
    }
}
