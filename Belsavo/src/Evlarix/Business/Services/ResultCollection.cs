/*
 * List of Result objects that drops nulls in its own Add and AddRange overloads and reports
 * whether any entry has a given severity. The query properties skip null entries. Nulls can still
 * arrive through the array constructor, or through calls made via a List<Result> reference,
 * because these overloads hide rather than override the base methods.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace Evlarix.Business.Services
{
    [Guid("63B6F8D0-0E4D-3973-8921-2C037E768CFC")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("Evlarix.Business.Services.ResultCollection")]
    [XmlRoot("ResultCollection", Namespace = "http://wellarex.com/schemas/Evlarix/1.0/Result", IsNullable = false)]

    public class ResultCollection : List<Result>
    {
        public ResultCollection()
        { }

        public ResultCollection(Result result)
        { 
            this.Add(result); 
        }

        public ResultCollection(Exception ex)
        { 
            this.Add(ex); 
        }

        public ResultCollection(Result[] array)
            : base(array)
        { }

        public bool ExistError
        {
            get
            {
                foreach (Result result in this)
                    if (result != null && result.IsError)
                        return true;

                return false;
            }
        }
        public bool ExistWarning
        {
            get
            {
                foreach (Result result in this)
                    if (result != null && result.IsWarning)
                        return true;

                return false;
            }
        }
        public bool ExistInformation
        {
            get
            {
                foreach (Result result in this)
                    if (result != null && result.IsInformation)
                        return true;

                return false;
            }
        }

        /// <summary>
        ///  Prida chybu iba v pripade, ze chyba existuje, akcal vytvori
        ///  prazdnu vyhodnotu chybnosti
        /// </summary>
        public void Add(Exception ex)
        { 
            // Always adds an entry, typed Error by Result(Exception). A null ex still yields an
            // Error result with no exception text.
            this.Add(new Result(ex));
        }

        /// <summary>
        ///  Prida vyhodnotu ak nebudu spusteny nadbytocnymi hodnotami
        /// </summary>
        public void Add(Result item)
        {
            if (item != null)
                base.Add(item);
        }

        public void AddRange(IEnumerable<Result> collection)
        {
            if (collection != null)
                base.AddRange(collection);
        }

        public void RemoveResult(params TraceEventType[] types)
        {
            // Removing at i shifts later entries down, so i-- makes the loop re-check the same
            // index. For example, in [Error, Warning, Information], removing Warning drops index
            // 1, and the loop next checks Information at index 1. Null entries are removed too,
            // but only when types is non-empty.
            for (int i = 0; i < this.Count; i++)
            {
                foreach (TraceEventType type in types)
                {
                    if (this[i] == null || this[i].ResultType == type)
                    {
                        this.RemoveAt(i);
                        i--;
                        break;
                    }
                }
            }
        }
    }
}
