namespace Evlarix.Business.Services
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Reflection;
    using System.Diagnostics;

    /// <summary>
    /// Serves the work with database.
    /// </summary>
    public class DatabaseService
    {

        /// <summary>
        /// Format of sql date.
        /// </summary>
        internal const string SqlDateTimeFormat = "yyyy-MM-ddTHH:mm:ss";

        /// <summary>
        /// Determines, whether is thrown an exception, when after executing of select no record was returned.
        /// <remarks>Nastavuje, či sa pri vráteí prázdnej množiny vyhodí výnimka (true), alebo iba varovanie (false).
        /// Ak je hodnota nastavená na false, a vráti sa prázdne dataset, je to znak chyby na serveri.</remarks>
        /// </summary>
        private static bool throwExWhenLoadEmptyDataSet = false;

        /// <summary>
        /// Gets or sets whether is thrown an exception, when after executing of select no record was returned.
        /// <remarks>Nastavuje, či sa pri vráteí prázdnej množiny vyhodí výnimka (true), alebo iba varovanie (false).
        /// Ak je hodnota nastavená na false, a vráti sa prázdne dataset, je to znak chyby na serveri.</remarks>
        /// </summary>
        public static bool ThrowExWhenLoadEmptyDataSet
        {
            get { return DatabaseService.throwExWhenLoadEmptyDataSet; }
            set { DatabaseService.throwExWhenLoadEmptyDataSet = value; }
        }

        #region Loaders

        /// <summary>
        /// Loads collection of items to Collection. The connection to database is created and after execution cloesed.
        /// Spotrebovava pripojenie k DB
        /// </summary>
        /// <param name="cmdStr">Sql Command.</param>
        /// <param name="collection">Collection into which the objects are inserted.</param>
        public static void LoadCollection(string cmdStr, IDataCollection collection)
        {
            // The connection made here is never opened in this code path; whether
            // SqlDataAdapter.Fill opens and closes it itself decides whether this load works.
            LoadCollection(cmdStr, collection, Connection.GetNewConnection());
        }

        /// <summary>
        /// Loads collection of items to Collection.
        /// Nespotrebovava pripojenie k DB, iba jeho pouziva v loadeoch pre definitiny
        /// </summary>
        /// <param name="cmdStr">Sql Command.</param>
        /// <param name="collection">Collection into which the objects are inserted.</param>
        public static void LoadCollection(string cmdStr, IDataCollection collection, Connection con)
        {
            // Uses the connection as it is and never closes it, so the caller keeps control of its
            // lifetime. The SQL text runs exactly as given, with no parameters.
            SqlCommand cmd = new SqlCommand(cmdStr, con.SqlConnection);
            SqlDataAdapter adapter = new SqlDataAdapter(cmd);
            DataSet set = new DataSet();

            Stopwatch sw = Stopwatch.StartNew();
            // Fill runs without con.Transaction, so it fails if a transaction is already open on
            // this connection.
            adapter.Fill(set);
            sw.Stop();
            Tools.TraceS.Trace.TraceTimeSpan(TraceEventType.Information, "Načítanie tabuľky ukončené: " + cmdStr + ".", sw.Elapsed);

            // This only catches a query that returns no result set. A result set with zero rows
            // still continues, and then adds nothing to the collection.
            if (set.Tables == null || set.Tables.Count == 0)
            {
                if (ThrowExWhenLoadEmptyDataSet)
                {
                    throw new DataSetEmptyException("Z databázy sa nenačítali žiane záznamy.", cmdStr);
                }
                else
                {
                    Tools.TraceS.Trace.TraceInformation("Načítaná kolekcia je prázdna.");
                    return;
                }
            }


            // Only the first result set is loaded into the collection; any further result sets are
            // ignored.
            collection.Table = set.Tables[0];
            System.Diagnostics.Stopwatch sw2 = System.Diagnostics.Stopwatch.StartNew();

            IDataItem item;
            foreach (DataRow row in set.Tables[0].Rows)
            {
                // Each row is bound to a new item before it is added. This needs CreateItem to
                // return a new, non-null item every time.
                item = collection.CreateItem();
                item.Row = row;
                item.SetProperty(item.Row);
                collection.Add(item);
            }

            sw2.Stop();
            Tools.TraceS.Trace.TraceTimeSpan(TraceEventType.Information, "Naplnenie kolekcie ukončené.", sw2.Elapsed);
        }
        #endregion Loaders

        #region Save
        /// <summary>
        /// Saves the collection intoDB. Collection is sorted, so the objects which were inserted first will be
        /// also saved first.
        /// </summary>
        /// <param name="collection">Collection to save.</param>
        /// <returns>The results of all actions, which were done during saving.</returns>
        public static ResultCollection SaveCollection(IDataCollection collection)
        {
            return SaveCollection(collection, Connection.GetNewConnection());
        }

        /// <summary>
        /// Saves the collection into DB. Collection is sorted, so the objects which were inserted first will be
        /// also saved first.
        /// </summary>
        /// <param name="collection">Collection to save.</param>
        /// <param name="con">Communication channel with database.</param>
        /// <returns>The results of all actions, which were done during saving.</returns>
        public static ResultCollection SaveCollection(IDataCollection collection, Connection con)
        {
            // This condition can never be true, so this branch never runs.
            if (collection != null && collection == null)
            {
                return new ResultCollection(new Exception("Kolekcia neimplementuje IBindingList!"));
            }
            else if (collection == null || collection.Count == 0)
            {
                return new ResultCollection(new Result(TraceEventType.Verbose, "Nie je čo ukladať, kolekcia je prázdna."));
            }
            else if (con == null || con.SqlConnection == null)
            {
                return new ResultCollection(new ArgumentNullException("con", "Spojenie s databázou nie je vytvorené."));
            }

            ResultCollection results = new ResultCollection();

            // An already open connection is reused. The finally block below closes it anyway, so
            // it is closed when this method returns.
            if (con.SqlConnection.State != ConnectionState.Open)
            {
                con.SqlConnection.Open();
            }

            SqlTransaction saveTransaction = con.SqlConnection.BeginTransaction();
            // The transaction is stored on con so that item.Save(con) can enlist its commands in
            // it.
            con.Transaction = saveTransaction;

            Stopwatch sw = Stopwatch.StartNew();
            try
            {
                // The inner Save catches errors for each item and returns them as results. Such
                // failures do not reach the catch below, so the transaction is still committed.
                ResultCollection saveResults = Save(collection, con);
                if (saveResults != null)
                {
                    results.AddRange(saveResults);
                }
                saveTransaction.Commit();
                sw.Stop();
                // Errors while tracing are swallowed so that a logging failure after the commit is
                // not reported as a failed save.
                try
                {
                    Tools.TraceS.Trace.TraceTimeSpan(TraceEventType.Information, "Ukladanie kolekcie ukončené. Kolekcia: " + collection.GetType().ToString() + ". Položiek: " + collection.Count, sw.Elapsed);
                }
                catch (Exception)
                {
                }
            }
            catch (Exception ex)
            {
                try
                {
                    // If the rollback throws, the inner catch records both the original exception
                    // and the rollback exception.
                    saveTransaction.Rollback();
                    Tools.TraceS.Trace.TraceData(TraceEventType.Error, 0, "xxxUkladanie kolekcie zlyhalo.", ex, saveTransaction, con, collection);
                    results.Add(new Exception("Ukladanie sa nepodarilo: " + ex.Message, ex));
                }
                catch (Exception ex2)
                {
                    Tools.TraceS.Trace.TraceData(TraceEventType.Error, 0, "xxxUkladanie kolekcie zlyhalo. Zlyhal aj Roolback", "Povodná exception:", ex, "Exception pri roolback:", ex2, saveTransaction, con, collection);
                    results.Add(new Exception("Ukladanie sa nepodarilo: " + ex.Message, ex));
                    results.Add(new Exception("Roolback sa nepodaril: " + ex2.Message, ex2));
                }
            }
            finally
            {
                if (con != null && con.SqlConnection != null)
                {
                    // Closes the connection even when the caller passed it in already open.
                    con.SqlConnection.Close();
                }
            }
            return results;
        }

        /// <summary>
        /// Saves the collection into DB - internal method.
        /// </summary>
        /// <param name="collection">Collection to save.</param>
        /// <param name="con">Communication channel with database.</param>
        /// <returns>The results of all actions, which were done during saving.</returns>
        private static ResultCollection Save(IDataCollection collection, Connection con)
        {
            // A null child collection, reached through the property walk in Save(item), gives an
            // empty result.
            if (collection == null) return new ResultCollection();
            Tools.TraceS.Trace.TraceInformation("Ukladanie kolekcie {0}\n\tStackTrace:  {1}", collection, "Save(IdataCollection,Conection)");
            ResultCollection results = new ResultCollection();
            foreach (IDataItem item in collection)
            {
                // Items are saved one after another in list order. One item failing does not stop
                // the items after it.
                results.AddRange(Save(item, con));
            }
            return results;
        }

        /// <summary>
        /// Saves the single item into DB. The connection to database is created and after saving closed.
        /// </summary>
        /// <param name="item">Item to save.</param>
        public ResultCollection SaveItem(IDataItem item)
        {
            // Uses the shared default connection, which the called method opens and closes.
            return SaveItem(item, Connection.GetNewConnection());
        }

        /// <summary>
        /// Saves the item into DB - public method.
        /// </summary>
        /// <param name="item">Item to save.</param>
        /// <param name="con">Communication channel with database.</param>
        /// <returns>The results of all actions, which were done during saving.</returns>
        public static ResultCollection SaveItem(IDataItem item, Connection con)
        {
            // Returns without opening the connection. The Result keeps a possibly null item.
            if (item == null || !item.CanSave)
            {
                return new ResultCollection(new Result(item, TraceEventType.Verbose, "Nie je čo ukladať - položka je null alebo nie je implementované jej ukladanie."));
            }
            if (con == null || con.SqlConnection == null)
            {
                return new ResultCollection(new Result(item, new ArgumentNullException("con", "Spojenie s databázou nie je vytvorené.")));
            }
            if (con.SqlConnection.State != ConnectionState.Open)
            {
                con.SqlConnection.Open();
            }

            ResultCollection results = new ResultCollection();

            // Same pattern as SaveCollection: every nested Save uses this one transaction through
            // con.Transaction.
            SqlTransaction saveTransaction = con.SqlConnection.BeginTransaction();
            con.Transaction = saveTransaction;
            Stopwatch sw = Stopwatch.StartNew();
            try
            {
                // Errors inside Save are turned into results and the transaction still commits;
                // only errors outside it, such as the commit itself, reach the rollback.
                results.AddRange(Save(item, con));
                saveTransaction.Commit();
                sw.Stop();
                Tools.TraceS.Trace.TraceTimeSpan(TraceEventType.Information, "Ukladanie objektu (položky) ukončené. Objekt: " + item.ToString(), sw.Elapsed);
            }
            catch (Exception ex)
            {
                try
                {
                    saveTransaction.Rollback();
                    Tools.TraceS.Trace.TraceData(TraceEventType.Error, 0, "Ukladanie objektu zlyhalo.", ex, saveTransaction, con, item);
                    results.Add(new Result(item, new Exception("Ukladanie sa nepodarilo: " + ex.Message, ex)));
                }
                catch (Exception ex2)
                {
                    Tools.TraceS.Trace.TraceData(TraceEventType.Error, 0, "xxxUkladanie objektu zlyhalo. Zlyhal aj Roolback", "Povodná exception:", ex, "Exception pri roolback:", ex2, saveTransaction, con, item);
                    results.Add(new Exception("Ukladanie sa nepodarilo: " + ex.Message, ex));
                    results.Add(new Exception("Roolback sa nepodaril: " + ex2.Message, ex2));
                }
            }
            finally
            {
                if (con != null && con.SqlConnection != null)
                {
                    con.SqlConnection.Close();
                }
            }
            return results;
        }

        /// <summary>
        /// Saves the item into DB - internal method.
        /// </summary>
        /// <param name="item">Item to save.</param>
        /// <param name="con">Communication channel with database.</param>
        /// <returns>The results of all actions, which were done during saving.</returns>
        private static ResultCollection Save(IDataItem item, Connection con)
        {
            // This check is repeated here because collections and child properties reach this
            // method without passing through SaveItem.
            if (item == null || !item.CanSave)
            {
                return new ResultCollection(new Result(item, TraceEventType.Verbose, "Nie je čo ukladať - položka je null alebo nie je implementované jej ukladanie."));
            }

            Tools.TraceS.Trace.TraceInformation("Ukladanie objektu {0}", item);

            ResultCollection results = new ResultCollection();

            try
            {
                if (item is ItemBase)
                {
                    // Any handler can cancel by setting Cancel. The exception is caught below and
                    // raises OnSaveFailed, not OnSaved.
                    SavingEventArgs sea = new SavingEventArgs();
                    (item as ItemBase).OnSaving(sea);
                    if (sea.Cancel)
                    {
                        throw new Exception("Ukladanie prerušené užívateľom.");
                    }
                }

                // The parent is saved before its child collections and items, so children can
                // depend on it already existing in the database.
                item.Save(con);

                // Every public property is read through reflection, so getters with side effects
                // run during a save.
                PropertyInfo[] properties = item.GetType().GetProperties();
                foreach (PropertyInfo property in properties)
                {
                    // Child collections are saved one level at a time. A failure there becomes a
                    // result and does not stop the parent's save.
                    if (property.PropertyType.GetInterface("IDataCollection") != null)
                    {
                        results.AddRange(Save(property.GetValue(item, null) as IDataCollection, con));
                    }
                    else if (property.PropertyType.GetInterface("IDataItem") != null)
                    {
                        // A single child item is saved directly, without the events or recursion
                        // of Save(item): its own children are not saved, and a failure propagates
                        // to the parent's catch.
                        if (property.GetValue(item, null) is IDataItem && (property.GetValue(item, null) as IDataItem).CanSave)
                        {
                            (property.GetValue(item, null) as IDataItem).Save(con);
                        }
                    }
                }
                if (item is ItemBase)
                {
                    SavedEventArgs sea = new SavedEventArgs();
                    (item as ItemBase).OnSaved(sea);
                }
            }
            catch (Exception ex)
            {
                // OnSaveFailed runs for cancellation as well as for database errors. Results are
                // recorded, not rethrown, so the caller's transaction still commits.
                if (item is ItemBase)
                {
                    SaveFailedEventArgs sfea = new SaveFailedEventArgs(ex);
                    (item as ItemBase).OnSaveFailed(sfea);
                }
                results.Add(new Result(item, ex));
            }
            return results;
        }
        #endregion Save

        #region Delete
        /// <summary>
        /// Deletes the collection from DB. Collection is sorted, so the objects which were inserted first will be
        /// also deleted first. Collection is deleted in one transatction. Rollback is when some error is raised.
        /// </summary>
        /// <param name="collection">Collection to delete.</param>
        /// <returns>The results of all actions, which were done during deleting.</returns>
        public static ResultCollection DeleteCollection(IDataCollection collection)
        {
            return DeleteCollection(collection, Connection.GetNewConnection());
        }

        /// <summary>
        /// Deletes the collection from DB.Collection is sorted, so the objects which were inserted first will be
        /// also deleted first. Collection is deleted in one transatction. Rollback is when some error is raised.
        /// </summary>
        /// <param name="collection">Collection to delete.</param>
        /// <param name="con">Communication channel with database.</param>
        /// <returns>The results of all actions, which were done during deleting.</returns>
        public static ResultCollection DeleteCollection(IDataCollection collection, Connection con)
        {
            // This condition can never be true, so this branch never runs.
            if (collection != null && collection == null)
            {
                return new ResultCollection(new Exception("Kolekcia neimplementuje IBindingList!"));
            }
            else if (collection == null || collection.Count == 0)
            {
                return new ResultCollection(new Result(TraceEventType.Verbose, "Nie je čo vymazať - kolekcia je null."));
            }
            else if (con == null || con.SqlConnection == null)
            {
                return new ResultCollection(new ArgumentNullException("con", "Spojenie s databázou nie je vytvorené."));
            }

            // As in SaveCollection: the connection is opened if needed and always closed in the
            // finally block below.
            if (con.SqlConnection.State != ConnectionState.Open)
            {
                con.SqlConnection.Open();
            }

            SqlTransaction deleteTransaction = con.SqlConnection.BeginTransaction();
            con.Transaction = deleteTransaction;
            ResultCollection results = new ResultCollection();

            Stopwatch sw = Stopwatch.StartNew();
            try
            {
                // Errors for each item are returned as results; any of them rolls back the whole
                // collection, so no part of it stays deleted.
                results.AddRange(Delete(collection, con));
                if (results.ExistError)
                    deleteTransaction.Rollback();
                else
                    deleteTransaction.Commit();
                sw.Stop();
                try
                {
                    Tools.TraceS.Trace.TraceTimeSpan(TraceEventType.Information, "Mazanie kolekcie ukončené. Kolekcia: " + collection.GetType().ToString() + ". Položiek: " + collection.Count, sw.Elapsed);
                }
                catch (Exception)
                {
                }
            }
            catch (Exception ex)
            {
                try
                {
                    deleteTransaction.Rollback();
                    Tools.TraceS.Trace.TraceData(TraceEventType.Error, 0, "Vymazanie kolekcie zlyhalo.", ex, deleteTransaction, con, collection);
                    results.Add(new Exception("Mazanie sa nepodaril: " + ex.Message, ex));
                }
                catch (Exception ex2)
                {
                    Tools.TraceS.Trace.TraceData(TraceEventType.Error, 0, "xxxUkladanie kolekcie zlyhalo. Zlyhal aj Roolback", "Povodná exception:", ex, "Exception pri roolback:", ex2, deleteTransaction, con, collection);
                    results.Add(new Exception("Ukladanie sa nepodarilo: " + ex.Message, ex));
                    results.Add(new Exception("Roolback sa nepodaril: " + ex2.Message, ex2));
                }
            }
            finally
            {
                if (con != null && con.SqlConnection != null)
                {
                    con.SqlConnection.Close();
                }
            }
            return results;
        }

        /// <summary>
        /// Deletes the collection from DB - internal method.
        /// </summary>
        /// <param name="collection">Collection to delete.</param>
        /// <param name="con">Communication channel with database.</param>
        /// <returns>The results of all actions, which were done during deleting.</returns>
        private static ResultCollection Delete(IDataCollection collection, Connection con)
        {
            // A null child collection property gives an empty result.
            if (collection == null) return new ResultCollection();
            Tools.TraceS.Trace.TraceInformation("Mazanie kolekcie  {0}\n\tStackTrace:  {1}", collection, "Delete(IdataCollection,Conection)");
            ResultCollection results = new ResultCollection();
            foreach (IDataItem item in collection)
            {
                results.AddRange(Delete(item, con));
            }
            return results;
        }

        /// <summary>
        /// Deletes the item from DB. The connection to database is created and after deleting closed.
        /// </summary>
        /// <param name="item">Item to delete.</param>
        public ResultCollection DeleteItem(IDataItem item)
        {
            return DeleteItem(item, Connection.GetNewConnection());
        }

        /// <summary>
        /// Deletes the item from DB - public method.
        /// </summary>
        /// <param name="item">Item to delete.</param>
        /// <param name="con">Communication channel with database.</param>
        /// <returns>The results of all actions, which were done during deleting.</returns>
        public static ResultCollection DeleteItem(IDataItem item, Connection con)
        {
            // Returns without opening the connection when there is nothing to delete.
            if (item == null || !item.CanDelete)
            {
                return new ResultCollection(new Result(item, TraceEventType.Verbose, "Nie je čo vymazať - položka je null alebo nie je implementované jej vymazanie."));
            }
            if (con == null || con.SqlConnection == null)
            {
                return new ResultCollection(new Result(item, new ArgumentNullException("con", "Spojenie s databázou nie je vytvorené.")));
            }

            if (con.SqlConnection.State != ConnectionState.Open)
            {
                con.SqlConnection.Open();
            }

            ResultCollection results = new ResultCollection();

            SqlTransaction deleteTransaction = con.SqlConnection.BeginTransaction();
            con.Transaction = deleteTransaction;
            Stopwatch sw = Stopwatch.StartNew();
            try
            {
                // Errors caught inside Delete, of the item or of its children, roll it all back.
                results.AddRange(Delete(item, con));
                if (results.ExistError)
                    deleteTransaction.Rollback();
                else
                    deleteTransaction.Commit();
                sw.Stop();
                Tools.TraceS.Trace.TraceTimeSpan(TraceEventType.Information, "Vymazanie objektu ukončené. Objekt: " + item.ToString(), sw.Elapsed);
            }
            catch (Exception ex)
            {
                try
                {
                    deleteTransaction.Rollback();
                    Tools.TraceS.Trace.TraceData(TraceEventType.Error, 0, "Vymazanie objektu zlyhalo.", ex, deleteTransaction, con, item);
                    results.Add(new Result(item, new Exception("Mazanie sa nepodarilo: " + ex.Message, ex)));
                }
                catch (Exception ex2)
                {
                    Tools.TraceS.Trace.TraceData(TraceEventType.Error, 0, "xxxUkladanie objektu zlyhalo. Zlyhal aj Roolback", "Povodná exception:", ex, "Exception pri roolback:", ex2, deleteTransaction, con, item);
                    results.Add(new Exception("Ukladanie sa nepodarilo: " + ex.Message, ex));
                    results.Add(new Exception("Roolback sa nepodaril: " + ex2.Message, ex2));
                }
            }
            finally
            {
                if (con != null && con.SqlConnection != null)
                {
                    con.SqlConnection.Close();
                }
            }
            return results;
        }

        /// <summary>
        /// Deletes the item from DB - internal method.
        /// </summary>
        /// <param name="item">Item to delete.</param>
        /// <param name="con">Communication channel with database.</param>
        /// <returns>The results of all actions, which were done during deleting.</returns>
        private static ResultCollection Delete(IDataItem item, Connection con)
        {
            // This check is repeated for items reached through collections and child properties.
            if (item == null || !item.CanDelete)
            {
                return new ResultCollection(new Result(item, TraceEventType.Verbose, "Nie je čo vymazať - položka je null alebo nie je implementované jej vymazanie."));
            }

            Tools.TraceS.Trace.TraceInformation("Vymazanie objektu  {0}", item);


            ResultCollection results = new ResultCollection();

            try
            {
                if (item is ItemBase)
                {
                    DeletingEventArgs dea = new DeletingEventArgs();
                    (item as ItemBase).OnDeleting(dea);
                    if (dea.Cancel)
                    {
                        throw new Exception("Vymazanie prerušené užívateľom.");
                    }
                }

                // Children are deleted before the parent, the reverse of the save order, so that
                // rows which depend on the parent are removed first.
                PropertyInfo[] properties = item.GetType().GetProperties();
                foreach (PropertyInfo property in properties)
                {
                    if (property.PropertyType.GetInterface("IDataCollection") != null)
                    {
                        // Child collections are always deleted, whatever attributes they carry.
                        results.AddRange(Delete(property.GetValue(item, null) as IDataCollection, con));
                    }
                    else if (property.PropertyType.GetInterface("IDataItem") != null)
                    {
                        if (property.GetValue(item, null) is IDataItem && (property.GetValue(item, null) as IDataItem).CanDelete)
                        {
                            // A single child item is deleted only when its property type carries
                            // NoDeleteAttribute with Delete set to true. Without the attribute it
                            // is left in place.
                            object[] atrs = property.PropertyType.GetCustomAttributes(typeof(NoDeleteAttribute), false);
                            if (atrs != null && atrs.Length > 0 && (atrs[0] as NoDeleteAttribute).Delete)
                            {
                                (property.GetValue(item, null) as IDataItem).Delete(con);
                            }
                        }
                    }
                }
                // A failure while deleting a child collection becomes a result and does not stop
                // this parent delete. A failure while deleting a single child item throws and
                // skips it.
                item.Delete(con);
                if (item is ItemBase)
                {
                    DeletedEventArgs dea = new DeletedEventArgs();
                    (item as ItemBase).OnDeleted(dea);
                }
            }
            catch (Exception ex)
            {
                // Cancellation from OnDeleting also ends up here and raises OnDeleteFailed. The
                // error is recorded as a result and not rethrown; DeleteCollection and DeleteItem
                // roll back on it.
                if (item is ItemBase)
                {
                    DeleteFailedEventArgs dfea = new DeleteFailedEventArgs(ex);
                    (item as ItemBase).OnDeleteFailed(dfea);
                }
                results.Add(new Result(item, ex));
            }
            return results;
        }
        #endregion Delete
    }
}
