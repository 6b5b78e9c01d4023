namespace Evlarix.Business.Services
{
    using System.ComponentModel;
    using System.Data;

    /// <summary>
    /// A business object DatabaseService loads from a row, saves and deletes.
    /// </summary>
    public interface IDataItem
    {
        DataRow Row { get; set; }
        void SetProperty(DataRow row);
        bool CanSave { get; }
        bool CanDelete { get; }
        void Save(Connection con);
        void Delete(Connection con);
    }

    /// <summary>
    /// A collection DatabaseService fills from a table: one item made by CreateItem per row.
    /// </summary>
    public interface IDataCollection : IBindingList
    {
        DataTable Table { get; set; }
        IDataItem CreateItem();
        new object Add(object item);
    }
}
