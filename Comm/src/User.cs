using System;
using Tools.Text;

namespace Comm
{
    /// <summary>
    /// Záznam, obsahujúci údaje o stravníkovi dolezite pre funkciu terminalu.
    /// </summary>
    public class User
    {
        #region "Premenne"

        string code = "";
        int userId = 0;
        string name = "";
        string ageGroup = "";
        int groupId = 0;
        string groupName = "";
        bool isCredit = true;
        decimal credit = 0;
        decimal minCredit = 0;
        int maxFoodCount = 0;
        bool allowNotMakeOrder = false;
        /// <summary>
        /// NoChange is the default for a record built with the empty constructor.
        /// </summary>
        Status status = Status.NoChange;
        #endregion
        #region "Konštruktory"

        /// <summary>
        /// Vytvorí novú inštanciu triedy User s parametrami.
        /// </summary>
        /// <param name="code">Rodové číslo stravníka.</param>
        /// <param name="userId">Identifikačné číslo stravníka.</param>
        /// <param name="name">Meno stravníka.</param>
        /// <param name="ageGroup">Skupina stravníka.</param>
        /// <param name="credit">Zostatok na karte stravníka.</param>
        /// <param name="groupId">Číslo povolenia stravníka.</param>
        /// <param name="groupName">Názov povolenia stravníka.</param>
        /// <param name="isCredit">Príznak kreditu stravníka.</param>
        /// <param name="maxFoodCount">Počet zabezpečených stravovacích jednotiek v období.</param>
        /// <param name="minCredit">Debet stravníka.</param>
        /// <param name="allowNotMakeOrder">Povolenie výdaja mimo objednávku.</param>
        /// <param name="status">Stav záznamu stravníka.</param>
        public User(string code, int userId, string name, string ageGroup, decimal credit, int groupId, string groupName, bool isCredit, int maxFoodCount, decimal minCredit, bool allowNotMakeOrder, Status status)
        {
            // Null strings become empty here so GetString can pad them; the empty constructor
            // starts with the same empty defaults.
            Code = (code != null ? code : "");
            UserId = userId;
            Name = (name != null ? name : "");
            AgeGroup = (ageGroup != null ? ageGroup : "");
            Credit = credit;
            GroupId = groupId;
            GroupName = (groupName != null ? groupName : "");
            IsCredit = isCredit;
            MaxFoodCount = maxFoodCount;
            MinCredit = minCredit;
            AllowNotMakeOrder = allowNotMakeOrder;
            Status = status;
        }

        /// <summary>
        /// Vytvorí novú inštanciu triedy User.
        /// </summary>
        public User()
        {

        }
        #endregion

        #region "Property"

        /// <summary>
        /// Rodové číslo stravníka.
        /// </summary>
        public string Code
        {
            get
            {
                return code;
            }
            set
            {
                // Special characters are removed on assignment, so the value read back can differ
                // from the value set.
                code = EECP.RemoveSpecialChars(value);
            }
        }

        /// <summary>
        /// Identifikačné číslo stravníka.
        /// </summary>
        public int UserId
        {
            get
            {
                return userId;
            }
            set
            {
                userId = value;
            }
        }

        /// <summary>
        /// Meno stravníka.
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        /// <summary>
        /// Skupina stravníka.
        /// </summary>
        public string AgeGroup
        {
            get
            {
                return ageGroup;
            }
            set
            {
                ageGroup = value;
            }
        }

        /// <summary>
        /// Číslo povolenia stravníka.
        /// </summary>
        public int GroupId
        {
            get
            {
                return groupId;
            }
            set
            {
                groupId = value;
            }
        }

        /// <summary>
        /// Názov povolenia stravníka.
        /// </summary>
        public string GroupName
        {
            get
            {
                return groupName;
            }
            set
            {
                groupName = value;
            }
        }

        /// <summary>
        /// Príznak kreditu stravníka.
        /// </summary>
        public bool IsCredit
        {
            get
            {
                return isCredit;
            }
            set
            {
                isCredit = value;
            }
        }

        /// <summary>
        /// Zostatok na karte stravníka.
        /// </summary>
        public decimal Credit
        {
            get
            {
                return credit;
            }
            set
            {
                credit = value;
            }
        }

        /// <summary>
        /// Debet stravníka.
        /// </summary>
        public decimal MinCredit
        {
            get
            {
                return minCredit;
            }
            set
            {
                minCredit = value;
            }
        }

        /// <summary>
        /// Počet zabezpečených stravovacích jednotiek v období.
        /// </summary>
        public int MaxFoodCount
        {
            get
            {
                return maxFoodCount;
            }
            set
            {
                maxFoodCount = value;
            }
        }

        /// <summary>
        /// Povolenie výdaja mimo objednávku.
        /// </summary>
        public bool AllowNotMakeOrder
        {
            get
            {
                return allowNotMakeOrder;
            }
            set
            {
                allowNotMakeOrder = value;
            }
        }

        /// <summary>
        /// Stav záznamu stravníka.
        /// </summary>
        public Status Status
        {
            get
            {
                return status;
            }
            set
            {
                status = value;
            }
        }
        #endregion
        #region "Metody"

        /// <summary>
        /// Metoda vytvori z objektu korektny string vo formate pre odoslanie do terminalu.
        /// </summary>
        /// <returns>String pre odoslanie do terminalu.</returns>
        public string GetString()
        {
            // The id must fit the four characters of the message field.
            if (UserId > 9999 || UserId < 0)
            {
                throw new Exception("Stravník s kódom karty " + Code + " má identifikačné číslo mimo rozsah 0 - 9999. Identifikačné číslo: " + UserId.ToString());
            }
            // Each field is padded and cut to a fixed width, so the message is always 70
            // characters; longer names are truncated, not rejected.
            return EECP.RemoveSpecialChars(Code).PadRight(12, ' ').Substring(0, 12) +                   //3 - Rodove cislo - 12 znakov
                                 UserId.ToString().PadRight(4, ' ').Substring(0, 4) +                     //4 - Identifikacne cislo - 4 znaky
                                 Text.ConvertNationalToBasic(EECP.RemoveSpecialChars(Name)).PadRight(20, ' ').Substring(0, 20) +                   //5 - Meno - 20 znakov
                                 Text.ConvertNationalToBasic(AgeGroup).PadRight(1, ' ').Substring(0, 1) +                    //6 - Skupina - 1 znak
                                 Text.ConvertNationalToBasic(GroupId.ToString()).PadLeft(3, ' ').Substring(0, 3) +               //7 - Cislo povolenia - 3 znaky
                                 Text.ConvertNationalToBasic(EECP.RemoveSpecialChars(GroupName)).PadRight(10, ' ').Substring(0, 10) +              //8 - Nazov povolenia - 10 znakov
                                (IsCredit == true ? "1" : "0") +                                         //9 - Kredit - 1 znak
                                (Credit * 100).ToString("000000").PadLeft(7, ' ').Substring(0, 7) +           //10 - Zostatok na karte - 7 znakov
                                (MinCredit * 100).ToString("000000").PadLeft(7, ' ').Substring(0, 7) +        //11 - Debet - 7 znakov
                                ((Char)(MaxFoodCount + EatRecord.BinaryDataOffSet)).ToString().PadRight(1, ' ').Substring(0, 1) +  //12 - Pocet zabezpecenych stravovacich jednotiek v obdobi - 1 znak
                                (AllowNotMakeOrder == true ? "1" : "0") +                                //13 - Povolenie mimo objednavku - 1 znak
                                (int)Status;                                                             //14 - Status - 1 znak
        }
        #endregion
    }
}
