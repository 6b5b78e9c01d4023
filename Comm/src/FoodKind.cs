using System;
using System.Collections.Generic;

using Tools.Text;

namespace Comm
{
    /// <summary>
    /// Trieda obsahujuce data o tyou obedu jedneho stravovacieho dna
    /// </summary>
    public class FoodKind : ICloneable
    {
        #region "Premenne"

        private string text = "";
        private int buttonNo = 1;
        private int id = 0;
        private string activatingTime = "    ";

        #endregion

        #region "Property"
        
        /// <summary>
        /// Nazov tyou obedu vo vydajni
        /// </summary>
        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                text = value;
            }
        }

        /// <summary>
        /// Cislo tlacidla
        /// </summary>
        public int ButtonNo
        {
            get
            {
                return buttonNo;
            }
            set
            {
                buttonNo = value;
            }
        }

        /// <summary>
        /// Id tyou obedu, pod ktorym bude tento typ obedu odstlaceny do terminalu (25, 33, ...)
        /// </summary>
        public int Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }
                
        /// <summary>
        /// Cas, kedy bude do terminalu prijaty novy tyou obedu. Automaticky sa ulozi do formatu HHmm.
        /// </summary>
        public string ActivatingTime
        {
            set
            {
                // The fixed dummy date only gives the parser a day to attach the time to; only the
                // hour and minute survive into the HHmm result.
                DateTime time = DateTime.Now;
                // Input such as "7:30" becomes "0730"; anything unparsable falls back to four
                // spaces, which keeps the message field width at four characters.
                if (DateTime.TryParse("16.05.2008 " + value + ":00", out time))
                {
                    activatingTime = time.ToString("HHmm");
                }
                else
                {
                    activatingTime = "    ";
                }
            }
            get
            {
                return activatingTime;
            }
        }
        #endregion
        #region "Metody"

        /// <summary>
        /// Prevedie objekt na string kodovu spravu, ktora bude odoslana do terminalu.
        /// </summary>
        /// <returns>Kodova sprava.</returns>
        public override string ToString()
        {
            string strToSend = "";
            // Out-of-range button, id or an empty text yields an empty string rather than a
            // partial message, so callers must check for empty before sending.
            if (ButtonNo >= 1 && ButtonNo <= 6 && Id >= 1 && Id <= 99 && Text.Length > 0)
            {
                // The id is sent as one character offset from '0': id 1 gives '1', id 25 gives
                // 'I', id 99 gives character 147. Layout is "FKN", button digit, "=", id char,
                // four-char time, text.
                strToSend = "FKN" + ButtonNo.ToString() + "=" + ((Char)(Id + EatRecord.BinaryDataOffSet)).ToString() + ActivatingTime + Tools.Text.Text.ConvertNationalToBasic(Text);
            }

            return strToSend;
        }

        /// <summary>
        /// Vrati skopirovany objekt.
        /// </summary>
        /// <returns>Skopirovany objekt.</returns>
        public object Clone()
        {
            // Shallow copy is enough because every field is a string or an int.
            return this.MemberwiseClone();
        }
        #endregion
    }

    /// <summary>
    /// Kolecia objektov typu FoodKind
    /// </summary>
    public class FoodKindCollection : List<FoodKind>, ICloneable
    {
        #region "Metody"
        /// <summary>
        /// Vrati objekt podla zadaneho id. Ak objekt nenajde vrati NULL.
        /// </summary>
        /// <param name="id">Id typu obedu.</param>
        /// <returns></returns>
        public FoodKind GetFoodKind(int id)
        {
            // Returns null when no item has this id; nothing is added.
            return GetFoodKind(id, false);
        }

        /// <summary>
        /// Vrati objekt podla zadaneho id. Ak objekt nenajde a je nastavene TRUE vracia novy objekt.
        /// </summary>
        /// <param name="id">Id typu obedu.</param>
        /// <param name="createNew">TRUE vracia nemvy objekt. FALSE nevracia novy objekt a ak objekt nenajde vrati NULL.</param>
        /// <returns></returns>
        public FoodKind GetFoodKind(int id, bool createNew)
        {
            FoodKind fk = null;

            // Linear search returns the first match, so with duplicate ids later items are never
            // found.
            foreach (FoodKind currFoodKind in this)
            {
                if (currFoodKind.Id == id)
                {
                    return currFoodKind;
                }
            }

            // The new item starts with the default button 1, empty text and blank time, so it
            // produces no message until text is set.
            if (createNew == true)
            {
                fk = new FoodKind();
                fk.Id = id;
                this.Add(fk);
                return fk;
            }

            return null;
        }
        
        /// <summary>
        /// Overrides the Equals method so that value equality is meaningfull.
        /// </summary>
        /// <param name="obj">Objects using compare.</param>
        /// <returns>True if the value of this instance is the same as that of value.
        /// False otherwise.</returns>
        public override bool Equals(object obj)
        {
            FoodKindCollection foreignFoodKindCollection = null;
            if (obj == null)
            {
                // A null argument goes to reference equality, which returns false.
                return base.Equals(obj);
            }
            // The cast throws InvalidCastException when the argument is not a FoodKindCollection.
            foreignFoodKindCollection = (FoodKindCollection)obj;

            if (foreignFoodKindCollection.Count != Count)
            {
                return false;
            }

            for (int i = 0; i < this.Count; i++)
            {
                if (this[i] != null || foreignFoodKindCollection[i] != null)
                {
                    if (this[i] != null && foreignFoodKindCollection[i] != null)
                    {
                        // FoodKind does not override Equals, so items compare by their values, as
                        // a clone holds the same values in another instance.
                        if (this[i].Id != foreignFoodKindCollection[i].Id || this[i].ButtonNo != foreignFoodKindCollection[i].ButtonNo
                            || this[i].Text != foreignFoodKindCollection[i].Text || this[i].ActivatingTime != foreignFoodKindCollection[i].ActivatingTime)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Vyvori a vrati kopiu objektu do noveho objektu.
        /// </summary>
        /// <returns>Novovzniknuty objekt.</returns>
        public object Clone()
        {
            // Items are cloned one by one so edits on the copy do not reach the original items.
            FoodKindCollection foodKindCollection = new FoodKindCollection();
            foreach (FoodKind foodKind in this)
            {
                foodKindCollection.Add((FoodKind)foodKind.Clone());
            }

            return foodKindCollection;
        }
        #endregion
    }
}
