/*
 * Drives Embedded as a host does, with no call to a web service. Filled builds one instance with
 * exactly one item in each of twelve collections, plus a company name and an identity. The first
 * test round-trips that instance through SaveToXml and LoadFromXml and then empties it. The second
 * checks that unsigned or altered XML is refused and that saving with signing throws. The third
 * reaches a private converter by reflection and checks that each converted group takes the company
 * id passed in.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Threading;
using Belsavo;
using Belsavo.Classes;
using Xunit;

namespace Belsavo.Tests
{
    /// <summary>
    /// Embedded's jobs that need no web service, driven as a host drives the COM component.
    /// </summary>
    public class LocalTests
    {
        /// <summary>
        /// Port 1 on the loopback address; the tests only pass this address to Initialize and
        /// LoadFromXml.
        /// </summary>
        private const string Url = "http://127.0.0.1:1/BelsavoService.asmx";

        public LocalTests()
        {
            // Slovak culture is set for this thread and as the default for new threads. Dates and
            // numbers in the XML then format the same on every machine.
            CultureInfo.DefaultThreadCurrentCulture = Thread.CurrentThread.CurrentCulture = new CultureInfo("sk-SK");
        }

        /// <summary>
        /// The twelve counts come back in a fixed order. Two instances can then be compared element
        /// by element, or all counts checked against one value.
        /// </summary>
        private static int[] Counts(Embedded e)
        {
            return new int[] { e.CountUses, e.CountKinds, e.CountMenu, e.CountOrders, e.CountPapers, e.CountNorms, e.CountGroups,
                e.CountViewers, e.CountSpecialDays, e.CountHistory, e.CountTerminals, e.CountOrderLimits };
        }

        /// <summary>
        /// The user's ExtId 7 matches the order's ExtUserId 7, so the order refers to the one user.
        /// </summary>
        private static Embedded Filled()
        {
            Embedded e = new Embedded();
            User u = e.CreateUser(); u.Name = "Ján"; u.Surname = "Novák"; u.ExtId = 7; e.AddUser(u);
            e.AddKind(e.CreateKind());
            Menu m = e.CreateMenu(); m.Day = new DateTime(2008, 5, 16); e.AddMenu(m);
            Order o = e.CreateOrder(); o.ExtUserId = 7; o.Quantity = 2; e.AddOrder(o);
            Paper p = e.CreatePaper(); p.Text = "listok"; e.AddPaper(p);
            e.AddNorm(e.CreateNorm());
            Group g = e.CreateGroup(); g.Name = "Skupina"; e.AddGroup(g);
            e.AddViewer(e.CreateViewer());
            e.AddSpecialDay(e.CreateSpecialDay());
            e.AddHistory(e.CreateHistory());
            e.AddTerminal(e.CreateTerminal());
            e.AddOrderLimit(e.CreateOrderLimit());
            e.Company.Name = "Jedáleň";
            // Initialize runs after the collections are filled. The first test reads "login" back
            // through Ident.Login on the loaded copy.
            e.Initialize("login", "aGVzbG8=", "1.0", Url);
            return e;
        }

        [Fact]
        public void CollectionsAreFilledSavedToXmlLoadedBackAndCleared()
        {
            // Filled added one item per collection, so all twelve counts must be 1.
            Embedded e = Filled();
            Assert.All(Counts(e), c => Assert.Equal(1, c));

            Embedded loaded = new Embedded();
            // SaveToXml(false) writes the file without a signature. The loaded copy must then
            // match the original in every count.
            loaded.LoadFromXml(e.SaveToXml(false), Url);
            Assert.Equal(Counts(e), Counts(loaded));
            // "Novák" and "Jedáleň" carry diacritics, so these checks also show that non-ASCII
            // letters survive the round trip.
            Assert.Equal("Novák", loaded.Users[0].Surname);
            Assert.Equal(2, loaded.Orders[0].Quantity);
            Assert.Equal(new DateTime(2008, 5, 16), loaded.MenuCollection[0].Day);
            Assert.Equal("listok", loaded.Papers[0].Text);
            Assert.Equal("Skupina", loaded.Groups[0].Name);
            Assert.Equal("Jedáleň", loaded.Company.Name);
            Assert.Equal("login", loaded.Ident.Login);

            // Each Clear method is called on the original instance, and afterwards all twelve
            // counts must be 0.
            e.ClearUsers(); e.ClearKinds(); e.ClearMenu(); e.ClearOrders(); e.ClearPapers(); e.ClearNorms();
            e.ClearGroups(); e.ClearViewers(); e.ClearSpecialDays(); e.ClearHistory(); e.ClearTerminals(); e.ClearOrderLimits();
            Assert.All(Counts(e), c => Assert.Equal(0, c));
        }

        [Fact]
        public void UnsignedOrAlteredFilesAreRefusedAndSigningNeedsTheKeyNotShipped()
        {
            Embedded e = Filled();
            string xml = e.SaveToXml(false);
            // With false, an unsigned file gives false. With true, the same file makes VerifiFile
            // throw, and any exception type is accepted.
            Assert.False(e.VerifiFile(xml, false));
            Assert.ThrowsAny<Exception>(() => e.VerifiFile(xml, true));

            // An XML-DSig enveloped signature element is put in just before the closing root tag.
            // Its digest and signature values do not match the document.
            string altered = xml.Replace("</Embedded>",
                "<Signature xmlns=\"http://www.w3.org/2000/09/xmldsig#\"><SignedInfo>"
                + "<CanonicalizationMethod Algorithm=\"http://www.w3.org/TR/2001/REC-xml-c14n-20010315\" />"
                + "<SignatureMethod Algorithm=\"http://www.w3.org/2000/09/xmldsig#rsa-sha1\" /><Reference URI=\"\"><Transforms>"
                + "<Transform Algorithm=\"http://www.w3.org/2000/09/xmldsig#enveloped-signature\" /></Transforms>"
                + "<DigestMethod Algorithm=\"http://www.w3.org/2000/09/xmldsig#sha1\" /><DigestValue>AAAAAAAAAAAAAAAAAAAAAAAAAAA=</DigestValue>"
                + "</Reference></SignedInfo><SignatureValue>AAAA</SignatureValue></Signature></Embedded>");
            // A signature that does not match gives false rather than an exception when the flag
            // is false.
            Assert.False(e.VerifiFile(altered, false));

            // Asking SaveToXml for a signed file must throw BelsavoException in this setup.
            Assert.Throws<BelsavoException>(() => e.SaveToXml(true));
        }

        [Fact]
        public void UserGroupsConvertedFromTheServiceCarryTheCompanyTheyAreSavedUnder()
        {
            // One service-side group links user 7 to group 3.
            BelsavoService.UserGroup[] sent = { new BelsavoService.UserGroup { ExtUserId = 7, ExtGroupId = 3 } };
            // ConvertFromServiceObject is private and static. Its second argument, 5, is the
            // company id the converted groups are expected to carry.
            UserGroupCollection groups = (UserGroupCollection)typeof(UserGroupCollection)
                .GetMethod("ConvertFromServiceObject", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { sent, 5 });
            Assert.Equal(7, groups[0].ExtUserId);
            // CompanyId comes from the argument, not from the service object, which has no company
            // id set.
            Assert.Equal(5, groups[0].CompanyId);
        }
    }
}
