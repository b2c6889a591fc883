// Runs against the host that ./run.sh test starts: web methods over SOAP, the other public methods in-process.
namespace WS_BOOKING.Tests
{
    using CommonClass;
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Data.SqlClient;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Xml.Linq;
    using Xunit;

    public class BookingTests
    {
        private const string URL = "http://127.0.0.1:8080/WS_BOOKING.asmx";
        /// <summary>
        /// ASMX's default namespace is used both for the request element names and to find the
        /// method's Result element in the reply.
        /// </summary>
        private static readonly XNamespace T = "http://tempuri.org/";

        /// <summary>
        /// The text of the Result element is returned, so a method's scalar return is compared as a
        /// string such as "1".
        /// </summary>
        private static string CALL(string method, params string[] args)
        {
            return RESULT(method, args).Value;
        }

        /// <summary>
        /// A DataSet reply carries one Table element per row, at any depth under Result, so an
        /// empty result gives an empty list rather than an error.
        /// </summary>
        private static List<XElement> ROWS(string method, params string[] args)
        {
            return RESULT(method, args).Descendants("Table").ToList();
        }

        /// <summary>
        /// A row lacking the element gives null through the string cast, and row order is kept, so
        /// tests can assert sort order.
        /// </summary>
        private static List<string> COLUMN(string name, string method, params string[] args)
        {
            return ROWS(method, args).Select(row => (string)row.Element(name)).ToList();
        }

        /// <summary>
        /// The args are name/value pairs in turn, so an odd count throws at args[i + 1]; Single
        /// throws when the reply holds no Result element or more than one.
        /// </summary>
        private static XElement RESULT(string method, string[] args)
        {
            XNamespace soap = "http://schemas.xmlsoap.org/soap/envelope/";
            XElement call = new XElement(T + method);
            for (int i = 0; i < args.Length; i += 2)
            {
                call.Add(new XElement(T + args[i], args[i + 1]));
            }
            using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
            {
                client.Headers["Content-Type"] = "text/xml; charset=utf-8";
                // The SOAPAction value is sent in quotes, as SOAP 1.1 writes it, and is built from
                // the same namespace and method name as the body element.
                client.Headers["SOAPAction"] = "\"http://tempuri.org/" + method + "\"";
                string reply = client.UploadString(URL, new XElement(soap + "Envelope", new XElement(soap + "Body", call)).ToString());
                return XElement.Parse(reply).Descendants(T + method + "Result").Single();
            }
        }

        private static string[] CUSTOMER(string l1name)
        {
            // Only l1name varies, so a test can tell its customers apart by it.
            return new[] { "l1name", l1name, "l2name", "L2", "contact_info", "info", "Vat_No", "300", "Address", "Deira", "Contact_No", "0501", "Contact_Name", "Sam", "Building_No", "4", "Street_Name", "Main", "District", "Deira", "City", "Dubai", "Country", "AE", "Postal_Code", "1", "Additional_No", "2", "Other_Buyer_Id", "3" };
        }

        private static string[] BOOKING_ENTRY(string id, string Guest_Name, string Noof_Rooms, string Advance)
        {
            // An empty id makes a new booking and a given id updates that booking; an empty
            // Advance records no advance payment.
            return new[] { "id", id, "entry_date", "2027-01-01", "Agent_id", "2", "Refno", "R-1", "RoomType_id", "2", "checkin_date", "2027-01-10", "No_of_Days", "3", "checkout_date", "2027-01-13", "Guest_Name", Guest_Name, "Contact_number", "0501", "Whatsup_number", "0502", "Price", "100", "Noof_Rooms", Noof_Rooms, "Extra_Bed", "0", "Extra_Amount", "0", "Total_Amount", "300", "Advance", Advance, "advance_paidto", "10", "Balance", "220", "Note", "n", "Status", "1", "user_id", "admin" };
        }

        [Fact]
        public void CUSTOMERS_ARE_ADDED_LISTED_NEWEST_FIRST_UPDATED_AND_HIDDEN()
        {
            Assert.Equal("1", CALL("INSERT_CUSTOMER", CUSTOMER("Acme")));
            Assert.Equal("1", CALL("INSERT_CUSTOMER", CUSTOMER("Beta")));
            // Beta was inserted last, so finding it in row 0 checks the newest-first order.
            XElement newest = ROWS("GET_CUSTOMER")[0];
            Assert.Equal("Beta", (string)newest.Element("l1name"));
            string id = (string)newest.Element("id");
            // UPDATE_CUSTOMER takes the id followed by the same fields as an insert.
            Assert.Equal("1", CALL("UPDATE_CUSTOMER", new[] { "id", id }.Concat(CUSTOMER("Beta Ltd")).ToArray()));
            Assert.Equal("Beta Ltd", new BOOKING().GET_CUSTOMER_BY_ID(id).Tables[0].Rows[0]["l1name"]);
            Assert.Equal("1", CALL("UPDATE_CUSTOMER_DELETE_STATUS", "id", id, "Status", "0"));
            // Setting Status to 0 hides the customer from GET_CUSTOMER while the other customer
            // stays listed.
            Assert.DoesNotContain(id, COLUMN("id", "GET_CUSTOMER"));
            Assert.Contains("Acme", COLUMN("l1name", "GET_CUSTOMER"));
        }

        [Fact]
        public void LOCATIONS_ARE_ADDED_UPDATED_AND_HIDDEN()
        {
            Assert.Equal("1", CALL("INSERT_LOCATION", "l1name", "Deira", "l2name", "D"));
            // The first listed row is taken as the location just added.
            string id = COLUMN("id", "GET_LOCATION")[0];
            Assert.Equal("1", CALL("UPDATE_LOCATION", "id", id, "l1name", "Deira East", "l2name", "DE"));
            Assert.Equal("Deira East", (string)ROWS("GET_LOCATION_BY_ID", "id", id).Single().Element("l1name"));
            Assert.Equal("1", CALL("UPDATE_LOCATION_DELETE_STATUS", "id", id, "Status", "0"));
            Assert.DoesNotContain(id, COLUMN("id", "GET_LOCATION"));
        }

        [Fact]
        public void COMPANIES_ARE_ADDED_UPDATED_AND_HIDDEN()
        {
            Assert.Equal("1", CALL("INSERT_COMPANY", "l1name", "Palm", "l2name", "P", "telephone", "04", "l1address", "a1", "l2address", "a2", "logo", "", "logo_name", "palm.png"));
            string id = COLUMN("id", "GET_COMPANY")[0];
            Assert.Equal("1", CALL("UPDATE_COMPANY", "id", id, "l1name", "Palm Hotels", "l2name", "P", "telephone", "05", "l1address", "a1", "l2address", "a2", "logo", "", "logo_name", "palm.png"));
            XElement company = ROWS("GET_COMPANY_BY_ID", "id", id).Single();
            Assert.Equal("Palm Hotels", (string)company.Element("l1name"));
            Assert.Equal("05", (string)company.Element("telephone"));
            Assert.Equal("1", CALL("UPDATE_COMPANY_DELETE_STATUS", "id", id, "Status", "0"));
            Assert.DoesNotContain(id, COLUMN("id", "GET_COMPANY"));
        }

        [Fact]
        public void INSURANCE_COMPANY_IS_READ_AND_ITS_USERNAME_COUNTED_AMONG_THE_OTHERS()
        {
            // Relies on seeded rows, an insurance company with id 2 and username star; the check
            // counts that username only among other companies' ids, giving 1 for id 1 and 0 for id
            // 2.
            Assert.Equal("star", (string)ROWS("GET_INSURANCE_BY_ID", "id", "2").Single().Element("Username"));
            Assert.Equal(1, new BOOKING().CHECK_EXIST_USERNAME_INSURANCE("1", "star"));
            Assert.Equal(0, new BOOKING().CHECK_EXIST_USERNAME_INSURANCE("2", "star"));
        }

        [Fact]
        public void DROP_DOWN_LISTS_HOLD_THE_OPEN_ROWS_SORTED_BY_NAME()
        {
            // The expected names come from seeded rows; GET_STATUS is expected to list id 8 before
            // 7.
            Assert.Equal(new[] { "Cancelled", "Confirmed" }, COLUMN("status_name", "GET_BOOKSTATUS_DDL"));
            Assert.Equal(new[] { "Deluxe", "Single", "Suite" }, COLUMN("room_name", "GET_APARTMENT_DDL"));
            Assert.Equal(new[] { "Agency", "Walk-in" }, COLUMN("agent_name", "GET_BOOKAGENTS"));
            Assert.Equal(new[] { "Bank", "Cash" }, COLUMN("ACC_NAME", "GET_LEDGER"));
            Assert.Equal(new[] { "Cleaning", "Rent" }, COLUMN("ACC_NAME", "GET_EXPLEDGER"));
            Assert.Equal(new[] { "8", "7" }, COLUMN("id", "GET_STATUS"));
        }

        [Fact]
        public void BOOKINGS_ARE_ADDED_UPDATED_AND_LISTED_BY_DATE()
        {
            // A new booking without an advance returns its id followed by '|', which TrimEnd
            // removes; updating returns the id alone.
            string id = CALL("INSERT_BOOKING_ENTRY", BOOKING_ENTRY("", "Ann", "2", "")).TrimEnd('|');
            Assert.Equal(id, CALL("INSERT_BOOKING_ENTRY", BOOKING_ENTRY(id, "Anna", "2", "80")));
            // 2027-01-12 lies between check-in on the 10th and check-out on the 13th, while the
            // 14th is past check-out, so only the first date lists the booking.
            XElement booking = ROWS("GET_BOOKING_DET_BYDATE", "dt1", "2027-01-12").Single(row => (string)row.Element("id") == id);
            Assert.Equal("Anna", (string)booking.Element("Guest_Name"));
            // Agent id 2 and room type id 2 come back as their names, Agency and Deluxe.
            Assert.Equal("Agency", (string)booking.Element("agent_id"));
            Assert.Equal("Deluxe", (string)booking.Element("roomtype_id"));
            Assert.Equal("80", (string)booking.Element("advance_amount"));
            Assert.DoesNotContain(id, COLUMN("id", "GET_BOOKING_DET_BYDATE", "dt1", "2027-01-14"));
            XElement day = ROWS("GET_BOOKING_DASHBOARD", "dt1", "2027-01-10", "dt2", "2027-01-10").Single();
            // Deluxe_qty equals the two rooms booked here for check-in day 2027-01-10.
            Assert.Equal("2", (string)day.Element("Deluxe_qty"));
            Assert.Equal("1", (string)day.Element("Total_rooms"));
        }

        [Fact]
        public void PAYMENTS_ARE_LISTED_WITH_THEIR_BOOKING_AND_AN_ADVANCE_RETURNS_THE_LAST_PAYMENT()
        {
            string paid = CALL("INSERT_BOOKING_ENTRY", BOOKING_ENTRY("", "Paid", "1", "")).TrimEnd('|');
            string unpaid = CALL("INSERT_BOOKING_ENTRY", BOOKING_ENTRY("", "Unpaid", "1", "")).TrimEnd('|');
            Assert.Equal("1", CALL("INSERT_BOOKING_PAYMENT", "id", "", "booking_id", paid, "pay_date", "2027-01-02", "paid_to", "10", "Amount", "80", "Note", "advance", "user_id", "admin"));
            List<XElement> rows = ROWS("GET_BOOKING_PAYMENT_ENTRY");
            XElement payment = rows.Single(row => (string)row.Element("booking_id") == paid);
            Assert.Equal("Paid", (string)payment.Element("BOOKING_NAME"));
            Assert.Equal("80", (string)payment.Element("Amount"));
            // A booking with no payment is still listed, with payment ID 0.
            Assert.Equal("0", (string)rows.Single(row => (string)row.Element("booking_id") == unpaid).Element("ID"));
            string[] ids = CALL("INSERT_BOOKING_ENTRY", BOOKING_ENTRY("", "Advance", "1", "80")).Split('|');
            // A new booking with an advance returns "bookingId|paymentId", and that payment id is
            // expected to equal the latest payment's ID.
            Assert.Equal((string)payment.Element("ID"), ids[1]);
            // Book_Master is read directly to check that last_pay_id holds the returned payment id
            // for the new booking and 0 for the booking paid separately.
            SqlCommand cmd = new SqlCommand("SELECT last_pay_id FROM Book_Master WHERE id=@id", myConnection.GetLMR());
            cmd.Parameters.AddWithValue("id", ids[0]);
            Assert.Equal(ids[1], cmd.ExecuteScalar().ToString());
            cmd.Parameters["id"].Value = paid;
            Assert.Equal("0", cmd.ExecuteScalar().ToString());
            // Closes the connection GetLMR opened on this thread.
            myConnection.GetLMRClose();
        }

        [Fact]
        public void ACCOUNT_ENTRIES_ARE_ADDED_UPDATED_AND_LISTED_WITH_ACCOUNT_NAMES()
        {
            // An empty ID inserts and returns the new id; passing that id updates the entry and
            // returns the same id.
            string id = CALL("INSERT_ACC_ENTRY", "ID", "", "PAY_FROM", "10", "Pay_To", "20", "AMOUNT", "75", "REF_NO", "r", "PAY_DATE", "2027-01-03", "BILL_NO", "B1", "NOTE", "rent", "user_id", "admin");
            Assert.Equal(id, CALL("INSERT_ACC_ENTRY", "ID", id, "PAY_FROM", "11", "Pay_To", "21", "AMOUNT", "90", "REF_NO", "r", "PAY_DATE", "2027-01-04", "BILL_NO", "B2", "NOTE", "cleaning", "user_id", "boss"));
            // crite is passed as condition text, here "T.ID=" plus the id, and PAY_FROM and Pay_To
            // come back as account names (11 as Bank, 21 as Cleaning).
            XElement entry = ROWS("GET_TRN_DETAIL", "crite", "T.ID=" + id).Single();
            Assert.Equal("Bank", (string)entry.Element("PAY_FROM"));
            Assert.Equal("Cleaning", (string)entry.Element("Pay_To"));
            Assert.Equal("90", (string)entry.Element("AMOUNT"));
            Assert.Empty(ROWS("GET_TRN_DETAIL", "crite", "no criterion"));
        }

        [Fact]
        public void USERS_ARE_ADDED_UPDATED_AND_READ()
        {
            Assert.Equal("1", CALL("INSERT_USER", "username", "ali", "password", "p1", "perm_group", "admin", "Name", "Ali", "Mobile_no", "050", "Email_address", "ali@example.com", "Created_by", "root"));
            Assert.Equal("1", CALL("UPDATE_USER", "username", "ali", "password", "p2", "perm_group", "staff", "Name", "Ali B", "Mobile_no", "051", "Email_address", "ali@example.com", "Created_by", "root"));
            Assert.Equal("staff", (string)ROWS("GET_USER_BY_USERNAME", "username", "ali").Single().Element("perm_group"));
            Assert.Empty(ROWS("GET_USER_BY_USERNAME", "username", "nobody"));
            XElement user = ROWS("GET_USER").Single(row => (string)row.Element("username") == "ali");
            // Create_date is expected as today's date in dd/MM/yyyy.
            Assert.Equal(DateTime.Now.ToString("dd/MM/yyyy"), (string)user.Element("Create_date"));
            // Login info matches only the current password, p2, and not the replaced p1.
            Assert.Contains("ali", COLUMN("username", "GET_USER_INFORMATION", "Username", "ali", "Password", "p2"));
            Assert.Empty(ROWS("GET_USER_INFORMATION", "Username", "ali", "Password", "p1"));
        }

        [Fact]
        public void PRIVILEGES_ARE_STORED_AND_DELETED()
        {
            Assert.Equal("1", CALL("INSERT_USER_PRIVILEGE", "USERNAME", "omar", "TYPE_ID", "1", "VALUE_ID", "5"));
            Assert.Equal("1", CALL("DELETE_PRIVIELGE", "VALUE_ID", "5", "USERNAME", "omar"));
            // The second delete finds no row, so it returns 0.
            Assert.Equal("0", CALL("DELETE_PRIVIELGE", "VALUE_ID", "5", "USERNAME", "omar"));
        }

        [Fact]
        public void CUSTOMER_FEEDBACK_IS_WRITTEN_TO_THE_VEHICLE_ENTRY()
        {
            // E-1 is a seeded vehicle entry; E-404 matches none, so no row is updated.
            Assert.Equal("1", CALL("UPDATE_CUSTOMER_FEEDBACK", "entry_no", "E-1", "Customer_Feedback", "Great"));
            Assert.Equal("0", CALL("UPDATE_CUSTOMER_FEEDBACK", "entry_no", "E-404", "Customer_Feedback", "Great"));
        }

        [Fact]
        public void ATTACHMENT_IS_DELETED_ONCE()
        {
            // Relies on a seeded attachment with id 1; the second delete finds nothing.
            Assert.Equal(1, new BOOKING().DELETE_ATTACHMENT("1"));
            Assert.Equal(0, new BOOKING().DELETE_ATTACHMENT("1"));
        }

        [Fact]
        public void QR_CODE_OF_A_QUOTATION_IS_SAVED_AS_PNG()
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["QRCodeFolder"]);
            new BOOKING().save_QrCode("Q-1001");
            new BOOKING().save_QrCode("Q-1002");
            byte[] png = File.ReadAllBytes(Path.Combine(folder, "Q-1001.png"));
            // The first eight bytes are the standard PNG signature.
            Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, png.Take(8));
            // Two different texts must give different images.
            Assert.NotEqual(png, File.ReadAllBytes(Path.Combine(folder, "Q-1002.png")));
        }

        [Fact]
        public void DATABASE_ERRORS_REACH_THE_SERVICE_AS_SQL_EXCEPTIONS()
        {
            SqlCommand cmd = new SqlCommand("SELECT id FROM no_such_table", myConnection.GetLMR());
            // A query on a missing table must surface as SqlException through SqlClient.
            Assert.Throws<SqlException>(() => cmd.ExecuteScalar());
            myConnection.GetLMRClose();
        }
    }
}
