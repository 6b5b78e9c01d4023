/*
 * Declares the item states and gives business objects six events around saving and deleting; each
 * is raised by a protected internal On method, which code in the same assembly can call and
 * subclasses can override.
 */
using System;

namespace Evlarix.Business
{
    public enum ItemState { New, Loaded, Changed, Delete }

    /// <summary>
    /// Base of business objects that announce DatabaseService's save and delete steps.
    /// </summary>
    public abstract class ItemBase
    {
        public event EventHandler<SavingEventArgs> Saving;
        public event EventHandler<SavedEventArgs> Saved;
        public event EventHandler<SaveFailedEventArgs> SaveFailed;
        public event EventHandler<DeletingEventArgs> Deleting;
        public event EventHandler<DeletedEventArgs> Deleted;
        public event EventHandler<DeleteFailedEventArgs> DeleteFailed;

        /// <summary>
        /// Each On method raises its event only when a handler is attached; an override that does
        /// not call the base method keeps the event from firing.
        /// </summary>
        protected internal virtual void OnSaving(SavingEventArgs e) { if (Saving != null) Saving(this, e); }
        protected internal virtual void OnSaved(SavedEventArgs e) { if (Saved != null) Saved(this, e); }
        protected internal virtual void OnSaveFailed(SaveFailedEventArgs e) { if (SaveFailed != null) SaveFailed(this, e); }
        protected internal virtual void OnDeleting(DeletingEventArgs e) { if (Deleting != null) Deleting(this, e); }
        protected internal virtual void OnDeleted(DeletedEventArgs e) { if (Deleted != null) Deleted(this, e); }
        protected internal virtual void OnDeleteFailed(DeleteFailedEventArgs e) { if (DeleteFailed != null) DeleteFailed(this, e); }
    }
}
