using System;
using Comm;
using Tools.Text;
using System.Runtime.InteropServices;

namespace Dalbevan.Classes
{
    /// <summary>
    /// A diner with card code, credit and group. The range checks are in the setters, and they
    /// throw plain Exception.
    /// </summary>
    [Guid("9F3C4CCB-AA00-3986-9C4A-FDAA8EA27DDF"),
    ClassInterface(ClassInterfaceType.AutoDual),
    ProgId("Kelp.Eat.Terminal.User")]
    public class User
    {
        string code = "";
        int userId;
        string name = "";
        string ageGroup;
        int groupId;
        string groupName;
        /// <summary>
        /// Paying by credit is the default for a new diner.
        /// </summary>
        bool isCredit = true;
        decimal credit;
        decimal minCredit;
        int maxFoodCount;
        bool allowNotMakeOrder;
        Status status = Status.NoChange;

        /// <summary>
        /// ID čipovej karty strávníka.
        /// </summary>
        public string Code
        {
            get { return code; }
            set { code = value; }
        }

        /// <summary>
        /// ID strávníka
        /// </summary>
        public int UserId
        {
            get { return userId; }
            set { userId = value; }
        }

        /// <summary>
        /// Meno strávníka.
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        
        /// <summary>
        /// Skupina strávníka podľa veku.
        /// </summary>
        public string AgeGroup
        {
            get { return ageGroup; }
            set { ageGroup = value; }
        }

        /// <summary>
        /// ID skupiny strávníka v rozsahu <0;999>.
        /// </summary>
        public int GroupId
        {
            get { return groupId; }
            // Only 0 to 999 is allowed. The value must fit three digits, the same field width Menu
            // uses for GroupId.
            set
            {
                if (value < 0 || value > 999)
                    throw new Exception("ID skupiny stravníka: " + value.ToString() + " mimo rozsah. ID skupiny stravníka musí byť z rozsahu <0;999>.");
                groupId = value;
            }
        }

        /// <summary>
        /// Skupina strávníka.
        /// </summary>
        public string GroupName
        {
            get { return groupName; }
            set { groupName = value; }
        }

        /// <summary>
        /// Indikátor platby kreditom: 0-vyroba 1-kredit.
        /// </summary>
        public bool IsCredit
        {
            get { return isCredit; }
            set { isCredit = value; }
        }

        /// <summary>
        /// Kredit strávníka v rozsahu <-9999;9999>
        /// </summary>
        public decimal Credit
        {
            get { return credit; }
            // Credit and MinCredit both have to stay within -9999 to 9999. A rejected value leaves
            // the old one in place.
            set
            {
                if ((value < -9999) || (value > 9999))
                    throw new Exception("Kredit " + value.ToString("#0.00") + " stravníka " + name + " je mimo povolený rozsah. Kredit musí byť z rozsahu <-9999;9999>.");
                credit = value;
            }
        }

        /// <summary>
        /// Minimálny kredit strávníka v rozsahu <-9999;9999>.
        /// </summary>
        public decimal MinCredit
        {
            get { return minCredit; }
            set
            {
                // This range check does not compare MinCredit with Credit.
                if ((value < -9999) || (value > 9999))
                    throw new Exception("Minimálny kredit " + value.ToString("#0.00") + " stravníka " + name + " je mimo povolený rozsah. Minimálny kredit musí byť z rozsahu <-9999;9999>.");
                minCredit = value;
            }
        }

        /// <summary>
        /// Maximálny počet jedál na jeden kredit.
        /// </summary>
        public int MaxFoodCount
        {
            get { return maxFoodCount; }
            set
            {
                // The accepted range is 0 to 9, one digit as sent to the terminal.
                if ((value < 0) || (value > 9))
                    throw new Exception("Maximálny počet jedál " + value.ToString() + " stravníka " + name  + " je mimo povolený rozsah. Maximálny počet jedál musí byť z rozsahu <0;9>.");
                maxFoodCount = value;
            }
        }

        /// <summary>
        /// Súhlas strávníka s nulovým konečným stavom kreditu: 0-nesúhlasí 1-súhlasí
        /// </summary>
        public bool AllowNotMakeOrder
        {
            get { return allowNotMakeOrder; }
            set { allowNotMakeOrder = value; }
        }

        /// <summary>
        /// Stav záznamu použitý na identifikáciu stavu zmeny strávníka.
        /// </summary>
        public Status Status
        {
            get { return status; }
            set { status = value; }
        }
    }
}
