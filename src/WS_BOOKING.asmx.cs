/*
 * Exposes a SOAP (ASMX) web service whose operations read and write room bookings, booking
 * payments, account transactions, customers, locations, companies, users and user privileges in
 * SQL Server. Most methods build a SqlCommand on the object returned by myConnection.GetLMR(),
 * bind the caller's strings as parameters, run it, and then call myConnection.GetLMRClose(), so
 * the methods share only that connection holder and keep no state between calls. Insert, update
 * and delete methods return the affected-row count, or, for booking and account entries, an
 * identity value read back after the insert; they have no try/catch, so SQL errors reach the
 * caller. DataSet-returning methods fill a DataSet through SqlDataAdapter, write any exception
 * message to the console, and return whatever DataSet they hold instead of throwing. Several
 * tables are soft-deleted through a Status column, and list queries return only rows with Status=1
 * or flag=1.
 */
namespace WS_BOOKING
{
    using CommonClass;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Data.SqlClient;
    using System.Linq;
    using System.Web;
    using System.Web.Services;

    /// <summary>
    /// Only public methods carrying [WebMethod] become SOAP operations, and each operation is named
    /// after the method, not after its Description text. GET_MAX_ID_*, GET_CUSTOMER_BY_ID,
    /// CHECK_EXIST_USERNAME_INSURANCE, DELETE_ATTACHMENT and save_QrCode have no attribute, so they
    /// can be called only from server code.
    /// </summary>
    [WebService(Namespace="http://tempuri.org/")]
    [WebServiceBinding(ConformsTo=WsiProfiles.BasicProfile1_1)]
    [ToolboxItem(false)]
    public class BOOKING : System.Web.Services.WebService
    {
        private dbConn dbCon = new dbConn();
        private DataSet ds;

        /// <summary>
        /// Inserts one customers row and returns ExecuteNonQuery's count, which is 1 when the row
        /// is written. SQL errors are not caught here and propagate to the caller.
        /// </summary>
        [WebMethod(Description="INSERT_CUSTOMER")]
        public int INSERT_CUSTOMER(string l1name, string l2name, string contact_info, string Vat_No, string Address, string Contact_No, string Contact_Name, string Building_No, string Street_Name, string District, string City, string Country, string Postal_Code, string Additional_No, string Other_Buyer_Id)
        {
            // Runs the MAX(id)+1 query against customers first. The INSERT below names no id
            // column, so no id value is sent from this method.
            this.GET_MAX_ID_CUSTOMER();
            // Parameter names are added without the '@' prefix. SqlClient adds the prefix when it
            // sends them, so "l1name" binds to @l1name.
            SqlCommand cmd = new SqlCommand("INSERT INTO customers(  l1name, l2name,contact_info, Vat_No, Address, Contact_No, Contact_Name,Building_No,Street_Name,District,City,Country,Postal_Code,Additional_No,Other_Buyer_Id)\r\n                        VALUES( @l1name, @l2name,@contact_info,@Vat_No, @Address, @Contact_No, @Contact_Name,@Building_No,@Street_Name,@District,@City,@Country,@Postal_Code,@Additional_No,@Other_Buyer_Id)", myConnection.GetLMR());
            // No null check is made. AddWithValue with a null value leaves the parameter unset,
            // and SQL Server then reports that the parameter was not supplied, so every argument
            // needs a non-null string.
            cmd.Parameters.AddWithValue("l1name", l1name);
            cmd.Parameters.AddWithValue("l2name", l2name);
            cmd.Parameters.AddWithValue("contact_info", contact_info);
            cmd.Parameters.AddWithValue("Vat_No", Vat_No);
            cmd.Parameters.AddWithValue("Address", Address);
            cmd.Parameters.AddWithValue("Contact_No", Contact_No);
            cmd.Parameters.AddWithValue("Contact_Name", Contact_Name);
            cmd.Parameters.AddWithValue("Building_No", Building_No);
            cmd.Parameters.AddWithValue("Street_Name", Street_Name);
            cmd.Parameters.AddWithValue("District", District);
            cmd.Parameters.AddWithValue("City", City);
            cmd.Parameters.AddWithValue("Country", Country);
            cmd.Parameters.AddWithValue("Postal_Code", Postal_Code);
            cmd.Parameters.AddWithValue("Additional_No", Additional_No);
            cmd.Parameters.AddWithValue("Other_Buyer_Id", Other_Buyer_Id);
            int i = cmd.ExecuteNonQuery();
            myConnection.GetLMRClose();
            return i;
        }

        /// <summary>
        /// Soft-deletes or restores a customer by writing Status. GET_CUSTOMER lists only Status=1
        /// rows, so any other value hides the customer from that list, while GET_CUSTOMER_BY_ID
        /// still returns it. The method returns 0 when no row has the given id.
        /// </summary>
        [WebMethod(Description="UPDATE_CUSTOMER_DELETE_STATUS")]
        public int UPDATE_CUSTOMER_DELETE_STATUS(string id, string Status)
        {
            SqlCommand cmd = new SqlCommand("UPDATE customers set Status=@Status WHERE id=@id", myConnection.GetLMR());
            cmd.Parameters.AddWithValue("id", id);
            cmd.Parameters.AddWithValue("Status", Status);
            int i = cmd.ExecuteNonQuery();
            myConnection.GetLMRClose();
            return i;
        }

        [WebMethod(Description="UPDATE_CUSTOMER")]
        public int UPDATE_CUSTOMER(string id, string l1name, string l2name, string contact_info, string Vat_No, string Address, string Contact_No, string Contact_Name, string Building_No, string Street_Name, string District, string City, string Country, string Postal_Code, string Additional_No, string Other_Buyer_Id)
        {
            // Overwrites every listed column, so the caller must resend the current values of
            // fields it is not changing. An empty string becomes an empty value, not "leave
            // unchanged". A 0 result means the id matched no row.
            SqlCommand cmd = new SqlCommand("UPDATE customers set l1name=@l1name, l2name=@l2name,contact_info=@contact_info,  Vat_No=@Vat_No,  Address=@Address,  Contact_No=@Contact_No,  Contact_Name=@Contact_Name,\r\n                                    Building_No=@Building_No,Street_Name=@Street_Name,District=@District,City=@City,Country=@Country,\r\n                                   Postal_Code=@Postal_Code,Additional_No=@Additional_No,Other_Buyer_Id=@Other_Buyer_Id WHERE id=@id", myConnection.GetLMR());
            cmd.Parameters.AddWithValue("id", id);
            cmd.Parameters.AddWithValue("l1name", l1name);
            cmd.Parameters.AddWithValue("l2name", l2name);
            cmd.Parameters.AddWithValue("contact_info", contact_info);
            cmd.Parameters.AddWithValue("Vat_No", Vat_No);
            cmd.Parameters.AddWithValue("Address", Address);
            cmd.Parameters.AddWithValue("Contact_No", Contact_No);
            cmd.Parameters.AddWithValue("Contact_Name", Contact_Name);
            cmd.Parameters.AddWithValue("Building_No", Building_No);
            cmd.Parameters.AddWithValue("Street_Name", Street_Name);
            cmd.Parameters.AddWithValue("District", District);
            cmd.Parameters.AddWithValue("City", City);
            cmd.Parameters.AddWithValue("Country", Country);
            cmd.Parameters.AddWithValue("Postal_Code", Postal_Code);
            cmd.Parameters.AddWithValue("Additional_No", Additional_No);
            cmd.Parameters.AddWithValue("Other_Buyer_Id", Other_Buyer_Id);
            int i = cmd.ExecuteNonQuery();
            myConnection.GetLMRClose();
            return i;
        }

        /// <summary>
        /// Returns one more than the highest customers id. For ids 1 to 7 the query yields 8.
        /// </summary>
        public int GET_MAX_ID_CUSTOMER()
        {
            SqlCommand cmd = new SqlCommand("SELECT   MAX (id)+1 EXIST\r\n                    FROM customers", myConnection.GetLMR());
            // On an empty table MAX(id) is NULL and ExecuteScalar returns DBNull, whose ToString()
            // is "". TryParse then fails and the method falls back to 1.
            int nextId = int.TryParse(cmd.ExecuteScalar().ToString(), out int parsed) ? parsed : 1;
            myConnection.GetLMRClose();
            return nextId;
        }

        /// <summary>
        /// Supplies status_Id/status_name pairs for a status drop-down, limited to STATUS_master
        /// rows with flag=1 and sorted by name.
        /// </summary>
        [WebMethod(Description="GET_BOOKSTATUS_DDL")]
        public DataSet GET_BOOKSTATUS_DDL()
        {
            // Starts with an empty DataSet, so a failure in GetLMR or in the command constructor
            // still returns a DataSet with no tables.
            DataSet ds = new DataSet();
            try
            {
                using (SqlCommand cmd = new SqlCommand("SELECT status_Id, STATUS as status_name FROM STATUS_master WHERE flag =1 ORDER BY STATUS", myConnection.GetLMR()))
                {
                    cmd.CommandType = CommandType.Text;
                    var a = new SqlDataAdapter(cmd);
                    // Replaced just before Fill. If Fill throws partway, the catch below returns
                    // this DataSet with whatever it already holds.
                    ds = new DataSet();
                    a.Fill(ds);
                    a.Dispose();
                }
                // Closes the connection on success; the finally block calls GetLMRClose again, and
                // it also covers the failure path.
                myConnection.GetLMRClose();
            }
            catch (Exception ee)
            {
                // The exception is only written to the console, so the caller cannot tell an empty
                // result from a failed query.
                Console.WriteLine(ee.Message);
            }
            finally
            {
                myConnection.GetLMRClose();
            }
            return ds;
        }

        /// <summary>
        /// Supplies RoomType_Id/room_name pairs for a room-type drop-down from Room_master rows
        /// with flag=1, sorted by Room_Type. It uses the same try/catch/finally flow as
        /// GET_BOOKSTATUS_DDL.
        /// </summary>
        [WebMethod(Description="GET_APARTMENT_DDL")]
        public DataSet GET_APARTMENT_DDL()
        {
            DataSet ds = new DataSet();
            try
            {
                using (SqlCommand cmd = new SqlCommand("SELECT RoomType_Id, Room_Type as room_name FROM Room_master WHERE flag =1 ORDER BY Room_Type", myConnection.GetLMR()))
                {
                    cmd.CommandType = CommandType.Text;
                    var a = new SqlDataAdapter(cmd);
                    ds = new DataSet();
                    a.Fill(ds);
                    a.Dispose();
                }
                myConnection.GetLMRClose();
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee.Message);
            }
            finally
            {
                myConnection.GetLMRClose();
            }
            return ds;
        }

        [WebMethod(Description="GET_LEDGER")]
        public DataSet GET_LEDGER()
        {
            DataSet ds = new DataSet();
            try
            {
                // Selects ACCOUNTS rows with ACC_TYPE=3 and flag=1. BALANCE is the constant 0 on
                // every row, and no balance is computed here.
                using (SqlCommand cmd = new SqlCommand("SELECT ACC_NO, ACC_NAME,0 AS BALANCE FROM ACCOUNTS WHERE  ACC_TYPE=3 AND flag =1 ORDER BY ACC_NAME", myConnection.GetLMR()))
                {
                    cmd.CommandType = CommandType.Text;
                    var a = new SqlDataAdapter(cmd);
                    ds = new DataSet();
                    a.Fill(ds);
                    a.Dispose();
                }
                myConnection.GetLMRClose();
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee.Message);
            }
            finally
            {
                myConnection.GetLMRClose();
            }
            return ds;
        }

        [WebMethod(Description="GET_EXPLEDGER")]
        public DataSet GET_EXPLEDGER()
        {
            DataSet ds = new DataSet();
            try
            {
                // Same query as GET_LEDGER except the filter is ACC_TYPE=4. The two methods differ
                // only in that number.
                using (SqlCommand cmd = new SqlCommand("SELECT ACC_NO, ACC_NAME,0 AS BALANCE FROM ACCOUNTS WHERE  ACC_TYPE=4 AND flag =1 ORDER BY ACC_NAME", myConnection.GetLMR()))
                {
                    cmd.CommandType = CommandType.Text;
                    var a = new SqlDataAdapter(cmd);
                    ds = new DataSet();
                    a.Fill(ds);
                    a.Dispose();
                }
                myConnection.GetLMRClose();
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee.Message);
            }
            finally
            {
                myConnection.GetLMRClose();
            }
            return ds;
        }

        /// <summary>
        /// Supplies agent_id/agent_name pairs from agent_master rows with flag=1, sorted by agent
        /// name.
        /// </summary>
        [WebMethod(Description="GET_BOOKAGENTS")]
        public DataSet GET_BOOKAGENTS()
        {
            DataSet ds = new DataSet();
            try
            {
                using (SqlCommand cmd = new SqlCommand("SELECT agent_id, agent as agent_name FROM agent_master WHERE flag =1 ORDER BY agent", myConnection.GetLMR()))
                {
                    cmd.CommandType = CommandType.Text;
                    var a = new SqlDataAdapter(cmd);
                    ds = new DataSet();
                    a.Fill(ds);
                    a.Dispose();
                }
                myConnection.GetLMRClose();
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee.Message);
            }
            finally
            {
                myConnection.GetLMRClose();
            }
            return ds;
        }

        [WebMethod(Description="GET_BOOKING_DASHBOARD")]
        public DataSet GET_BOOKING_DASHBOARD(string dt1, string dt2)
        {
            DataSet ds = new DataSet();
            try
            {
                // Style 23 turns Book_date into a yyyy-mm-dd string. Because that format sorts in
                // date order, the string BETWEEN selects dates from dt1 to dt2 with both ends
                // included. This holds only if dt1 and dt2 use the same zero-padded yyyy-mm-dd
                // format.
                using (SqlCommand cmd = new SqlCommand("SELECT  convert(varchar,Book_date,23) as  Book_date,Total_rooms,Deluxe_qty,Premium_qty,Single_qty,Bedspace_qty,Doormtry_qty,Other_qty,Total_qty FROM v_Book_summary where convert(varchar,Book_date,23) between @dt1 and @dt2", myConnection.GetLMR()))
                {
                    cmd.CommandType = CommandType.Text;
                    // A null date becomes "". Every yyyy-mm-dd string sorts above "", so a null
                    // dt1 leaves the range open at the start, while a null or empty dt2 matches no
                    // rows.
                    cmd.Parameters.AddWithValue("dt1", dt1 ?? "");
                    cmd.Parameters.AddWithValue("dt2", dt2 ?? "");
                    var a = new SqlDataAdapter(cmd);
                    ds = new DataSet();
                    a.Fill(ds);
                    cmd.Dispose();
                    a.Dispose();
                }
                myConnection.GetLMRClose();
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee.Message);
            }
            finally
            {
                myConnection.GetLMRClose();
            }
            return ds;
        }

        /// <summary>
        /// Fetches one customer by id regardless of Status, so soft-deleted customers are still
        /// returned. No row gives a table with zero rows.
        /// </summary>
        public DataSet GET_CUSTOMER_BY_ID(string id)
        {
            DataSet ds = new DataSet();
            try
            {
                using (SqlCommand cmd = new SqlCommand("SELECT  id, l1name, l2name,contact_info, Vat_No, Address, Contact_No, Contact_Name,Email,Building_No,Street_Name,District,City,Country,Postal_Code,Additional_No,Other_Buyer_Id FROM customers where id=@id ORDER BY id", myConnection.GetLMR()))
                {
                    cmd.CommandType = CommandType.Text;
                    var a = new SqlDataAdapter(cmd);
                    // Adding the parameter after the adapter is built works because the adapter
                    // runs this same command object when Fill is called.
                    cmd.Parameters.AddWithValue("id", id);
                    ds = new DataSet();
                    a.Fill(ds);
                    cmd.Dispose();
                    a.Dispose();
                }
                myConnection.GetLMRClose();
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee.Message);
            }
            finally
            {
                myConnection.GetLMRClose();
            }
            return ds;
        }

        [WebMethod(Description="GET_CUSTOMER")]
        public DataSet GET_CUSTOMER()
        {
            DataSet ds = new DataSet();
            try
            {
                // Lists only customers with Status=1, newest id first. The column set matches
                // GET_CUSTOMER_BY_ID.
                using (SqlCommand cmd = new SqlCommand("SELECT  id, l1name, l2name,contact_info, Vat_No, Address, Contact_No, Contact_Name,Email,Building_No,Street_Name,District,City,Country,Postal_Code,Additional_No,Other_Buyer_Id FROM customers WHERE Status=1 ORDER BY id desc", myConnection.GetLMR()))
                {
                    cmd.CommandType = CommandType.Text;
                    var a = new SqlDataAdapter(cmd);
                    ds = new DataSet();
                    a.Fill(ds);
                    cmd.Dispose();
                    a.Dispose();
                }
                myConnection.GetLMRClose();
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee.Message);
            }
            finally
            {
                myConnection.GetLMRClose();
            }
            return ds;
        }

        /// <summary>
        /// Inserts a locations row with its two names and returns the affected-row count. As in
        /// INSERT_CUSTOMER, the next-id query runs first, and the insert supplies no id value.
        /// </summary>
        [WebMethod(Description="INSERT_LOCATION")]
        public int INSERT_LOCATION(string l1name, string l2name)
        {
            this.GET_MAX_ID_LOCATION();
            SqlCommand cmd = new SqlCommand("INSERT INTO locations(  l1name, l2name)\r\n                        VALUES( @l1name, @l2name)", myConnection.GetLMR());
            cmd.Parameters.AddWithValue("l1name", l1name);
            cmd.Parameters.AddWithValue("l2name", l2name);
            int i = cmd.ExecuteNonQuery();
            myConnection.GetLMRClose();
            return i;
        }

        [WebMethod(Description="UPDATE_LOCATION")]
        public int UPDATE_LOCATION(string id, string l1name, string l2name)
        {
            // Rewrites both names. An empty string replaces the stored name, and a 0 result means
            // no location has that id.
            SqlCommand cmd = new SqlCommand("UPDATE locations set l1name=@l1name, l2name=@l2name WHERE id=@id", myConnection.GetLMR());
            cmd.Parameters.AddWithValue("id", id);
            cmd.Parameters.AddWithValue("l1name", l1name);
            cmd.Parameters.AddWithValue("l2name", l2name);
            int i = cmd.ExecuteNonQuery();
            myConnection.GetLMRClose();
            return i;
        }

        /// <summary>
        /// Operation name is UPDATE_LOCATION_DELETE_STATUS; the Description text does not change
        /// it. It sets Status on a locations row, and GET_LOCATION then shows the row only while
        /// Status is 1.
        /// </summary>
        [WebMethod(Description="UPDATE_CUSTOMER_DELETE_STATUS")]
        public int UPDATE_LOCATION_DELETE_STATUS(string id, string Status)
        {
            SqlCommand cmd = new SqlCommand("UPDATE locations set Status=@Status WHERE id=@id", myConnection.GetLMR());
            cmd.Parameters.AddWithValue("id", id);
            cmd.Parameters.AddWithValue("Status", Status);
            int i = cmd.ExecuteNonQuery();
            myConnection.GetLMRClose();
            return i;
        }

        /// <summary>
        /// Same MAX(id)+1 computation as GET_MAX_ID_CUSTOMER, applied to locations, with 1 for an
        /// empty table.
        /// </summary>
        public int GET_MAX_ID_LOCATION()
        {
            SqlCommand cmd = new SqlCommand("SELECT   MAX (id)+1 EXIST\r\n                    FROM locations", myConnection.GetLMR());
            int nextId = int.TryParse(cmd.ExecuteScalar().ToString(), out int parsed) ? parsed : 1;
            myConnection.GetLMRClose();
            return nextId;
        }

        [WebMethod(Description="GET_LOCATION_BY_ID")]
        public DataSet GET_LOCATION_BY_ID(string id)
        {
            DataSet ds = new DataSet();
            try
            {
                // Returns one location by id with no Status filter.
                using (SqlCommand cmd = new SqlCommand("SELECT  id, l1name, l2name FROM locations where id=@id ORDER BY id", myConnection.GetLMR()))
                {
                    cmd.CommandType = CommandType.Text;
                    var a = new SqlDataAdapter(cmd);
                    cmd.Parameters.AddWithValue("id", id);
                    ds = new DataSet();
                    a.Fill(ds);
                    cmd.Dispose();
                    a.Dispose();
                }
                myConnection.GetLMRClose();
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee.Message);
            }
            finally
            {
                myConnection.GetLMRClose();
            }
            return ds;
        }

        [WebMethod(Description="GET_LOCATION")]
        public DataSet GET_LOCATION()
        {
            DataSet ds = new DataSet();
            try
            {
                // Lists only active locations (Status=1), newest id first.
                using (SqlCommand cmd = new SqlCommand("SELECT  id, l1name, l2name FROM  dbo.locations WHERE Status=1 ORDER BY id desc", myConnection.GetLMR()))
                {
                    cmd.CommandType = CommandType.Text;
                    var a = new SqlDataAdapter(cmd);
                    ds = new DataSet();
                    a.Fill(ds);
                    a.Dispose();
                }
                myConnection.GetLMRClose();
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee.Message);
            }
            finally
            {
                myConnection.GetLMRClose();
            }
            return ds;
        }

        /// <summary>
        /// Counts insurance_company rows other than the one with this id that already use this
        /// Username, so 0 means the name is free. When editing record 5 whose username is
        /// unchanged, record 5 is excluded and the count stays 0. For a new record, an id that
        /// matches nothing counts every row with the name.
        /// </summary>
        public int CHECK_EXIST_USERNAME_INSURANCE(string id, string Username)
        {
            SqlCommand cmd = new SqlCommand("SELECT COUNT(*) EXIST \r\n                    FROM insurance_company  WHERE id!=@id AND Username=@Username", myConnection.GetLMR());
            cmd.Parameters.AddWithValue("id", id);
            cmd.Parameters.AddWithValue("Username", Username);
            // COUNT(*) always returns a number, so int.Parse does not meet a DBNull here.
            int count = int.Parse(cmd.ExecuteScalar().ToString());
            myConnection.GetLMRClose();
            return count;
        }

        [WebMethod(Description="GET_LOCATION_BY_ID")]
        public DataSet GET_INSURANCE_BY_ID(string id)
        {
            DataSet ds = new DataSet();
            try
            {
                // Returns one insurance_company row by id, including its stored Username and
                // Password columns.
                using (SqlCommand cmd = new SqlCommand("SELECT  id, l1name, l2name,Mobile,Email,Username,Password FROM insurance_company where id=@id ORDER BY id", myConnection.GetLMR()))
                {
                    cmd.CommandType = CommandType.Text;
                    var a = new SqlDataAdapter(cmd);
                    cmd.Parameters.AddWithValue("id", id);
                    ds = new DataSet();
                    a.Fill(ds);
                    cmd.Dispose();
                    a.Dispose();
                }
                myConnection.GetLMRClose();
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee.Message);
            }
            finally
            {
                myConnection.GetLMRClose();
            }
            return ds;
        }

        /// <summary>
        /// Operation name is INSERT_COMPANY; the Description does not affect it. It inserts l1name,
        /// l2name, both addresses, telephone and logo_name, and leaves the logo column out of the
        /// INSERT.
        /// </summary>
        [WebMethod(Description="GET_INSURANCE")]
        public int INSERT_COMPANY(string l1name, string l2name, string telephone, string l1address, string l2address, string logo, string logo_name)
        {
            // Computes the next company id, but the INSERT below supplies no id value.
            this.GET_MAX_ID_COMPANY();
            SqlCommand cmd = new SqlCommand("INSERT INTO company(  l1name, l2name,l1address,l2address,telephone,logo_name)\r\n                        VALUES(  @l1name, @l2name,@l1address,@l2address,@telephone,@logo_name)", myConnection.GetLMR());
            cmd.Parameters.AddWithValue("l1name", l1name);
            cmd.Parameters.AddWithValue("l2name", l2name);
            cmd.Parameters.AddWithValue("telephone", telephone);
            cmd.Parameters.AddWithValue("l1address", l1address);
            cmd.Parameters.AddWithValue("l2address", l2address);
            cmd.Parameters.AddWithValue("logo_name", logo_name);
            int i = cmd.ExecuteNonQuery();
            myConnection.GetLMRClose();
            return i;
        }

        [WebMethod(Description="UPDATE_COMPANY")]
        public int UPDATE_COMPANY(string id, string l1name, string l2name, string telephone, string l1address, string l2address, string logo, string logo_name)
        {
            // Rewrites the same six columns the insert writes, keyed by id. The logo column is not
            // touched, so a stored logo survives an update.
            SqlCommand cmd = new SqlCommand("UPDATE company  set l1name=@l1name, l2name=@l2name,telephone=@telephone, l1address=@l1address,l2address=@l2address, \r\n            logo_name=@logo_name WHERE id=@id", myConnection.GetLMR());
            cmd.Parameters.AddWithValue("id", id);
            cmd.Parameters.AddWithValue("l1name", l1name);
            cmd.Parameters.AddWithValue("l2name", l2name);
            cmd.Parameters.AddWithValue("telephone", telephone);
            cmd.Parameters.AddWithValue("l1address", l1address);
            cmd.Parameters.AddWithValue("l2address", l2address);
            cmd.Parameters.AddWithValue("logo_name", logo_name);
            int i = cmd.ExecuteNonQuery();
            myConnection.GetLMRClose();
            return i;
        }

        /// <summary>
        /// Soft-deletes or restores a company by Status. GET_COMPANY lists only Status=1 rows.
        /// </summary>
        [WebMethod(Description="UPDATE_COMPANY_DELETE_STATUS")]
        public int UPDATE_COMPANY_DELETE_STATUS(string id, string Status)
        {
            SqlCommand cmd = new SqlCommand("UPDATE company set Status=@Status WHERE id=@id", myConnection.GetLMR());
            cmd.Parameters.AddWithValue("id", id);
            cmd.Parameters.AddWithValue("Status", Status);
            int i = cmd.ExecuteNonQuery();
            myConnection.GetLMRClose();
            return i;
        }

        /// <summary>
        /// MAX(id)+1 over company, with 1 for an empty table.
        /// </summary>
        public int GET_MAX_ID_COMPANY()
        {
            SqlCommand cmd = new SqlCommand("SELECT   MAX (id)+1 EXIST\r\n                    FROM company", myConnection.GetLMR());
            int nextId = int.TryParse(cmd.ExecuteScalar().ToString(), out int parsed) ? parsed : 1;
            myConnection.GetLMRClose();
            return nextId;
        }

        [WebMethod(Description="GET_LOCATION_BY_ID")]
        public DataSet GET_COMPANY_BY_ID(string id)
        {
            DataSet ds = new DataSet();
            try
            {
                // Returns one company by id, including fax, logo and Vat_Percent, with no Status
                // filter.
                using (SqlCommand cmd = new SqlCommand("SELECT       id, l1name, l2name, telephone, fax, l1address, l2address, logo, logo_name,Vat_Percent FROM company where id=@id ORDER BY id", myConnection.GetLMR()))
                {
                    cmd.CommandType = CommandType.Text;
                    var a = new SqlDataAdapter(cmd);
                    cmd.Parameters.AddWithValue("id", id);
                    ds = new DataSet();
                    a.Fill(ds);
                    cmd.Dispose();
                    a.Dispose();
                }
                myConnection.GetLMRClose();
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee.Message);
            }
            finally
            {
                myConnection.GetLMRClose();
            }
            return ds;
        }

        [WebMethod(Description="GET_COMPANY")]
        public DataSet GET_COMPANY()
        {
            DataSet ds = new DataSet();
            try
            {
                // Lists active companies newest first. Unlike GET_COMPANY_BY_ID, it also returns
                // VAT_NO.
                using (SqlCommand cmd = new SqlCommand("SELECT      id, l1name, l2name, telephone, fax, l1address, l2address, logo, logo_name, VAT_NO,Vat_Percent FROM  company WHERE Status =1 ORDER BY id DESC", myConnection.GetLMR()))
                {
                    cmd.CommandType = CommandType.Text;
                    var a = new SqlDataAdapter(cmd);
                    ds = new DataSet();
                    a.Fill(ds);
                    a.Dispose();
                }
                myConnection.GetLMRClose();
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee.Message);
            }
            finally
            {
                myConnection.GetLMRClose();
            }
            return ds;
        }

        [WebMethod(Description="GET_TRN_DETAIL")]
        public DataSet GET_TRN_DETAIL(string crite)
        {
            DataSet ds = new DataSet();
            try
            {
                // ACCOUNTS is joined twice, once to turn PAY_FROM and once to turn Pay_To into
                // account names. Because both joins are inner joins, a transaction whose either
                // account number has no ACCOUNTS row is left out.
                using (SqlCommand cmd = new SqlCommand("SELECT  T.ID,  A.ACC_NAME AS PAY_FROM, A2.ACC_NAME AS Pay_To,AMOUNT,CONVERT(VARCHAR,PAY_DATE,23) AS PAY_DATE ,BOOKING_ID,REF_NO,NOTE,BILL_NO,USER_ID,PAYMENT_ID FROM TRN_ACCOUNTS AS T INNER JOIN ACCOUNTS AS A  ON T.PAY_FROM = A.ACC_NO INNER JOIN ACCOUNTS AS A2 ON T.Pay_To = A2.ACC_NO  where " + crite + " ORDER BY ID DESC", myConnection.GetLMR()))
                {
                    cmd.CommandType = CommandType.Text;
                    var a = new SqlDataAdapter(cmd);
                    ds = new DataSet();
                    a.Fill(ds);
                    a.Dispose();
                }
                myConnection.GetLMRClose();
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee.Message);
            }
            finally
            {
                myConnection.GetLMRClose();
            }
            return ds;
        }

        [WebMethod(Description="GET_STATUS")]
        public DataSet GET_STATUS()
        {
            DataSet ds = new DataSet();
            try
            {
                // Returns every vehicle_status row with no flag or Status filter, ordered by the
                // sno column.
                using (SqlCommand cmd = new SqlCommand("SELECT  id, l1name, l2name FROM vehicle_status ORDER BY sno", myConnection.GetLMR()))
                {
                    cmd.CommandType = CommandType.Text;
                    var a = new SqlDataAdapter(cmd);
                    ds = new DataSet();
                    a.Fill(ds);
                    a.Dispose();
                }
                myConnection.GetLMRClose();
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee.Message);
            }
            finally
            {
                myConnection.GetLMRClose();
            }
            return ds;
        }

        [WebMethod(Description="INSERT_BOOKING_PAYMENT")]
        public int INSERT_BOOKING_PAYMENT(string id, string booking_id, string pay_date, string paid_to, string Amount, string Note, string user_id)
        {
            // Writes one Booking_Payment row. Every value is bound as a string, and SQL Server
            // converts pay_date and Amount to the column types when it runs the command.
            string sql = " INSERT INTO [Booking_Payment] ([booking_id],[pay_date],[paid_to],[Amount],[Note],user_id) VALUES (@booking_id, @pay_date,@paid_to,@Amount,@Note,@user_id)";
            // Writes the SQL text to the console before it runs.
            Console.Write(sql);
            SqlCommand cmd = new SqlCommand(sql, myConnection.GetLMR());
            // Null arguments become "", so each parameter is always supplied. For typed columns,
            // "" is then subject to SQL Server's conversion rules.
            cmd.Parameters.AddWithValue("booking_id", booking_id ?? "");
            cmd.Parameters.AddWithValue("pay_date", pay_date ?? "");
            cmd.Parameters.AddWithValue("paid_to", paid_to ?? "");
            cmd.Parameters.AddWithValue("Amount", Amount ?? "");
            cmd.Parameters.AddWithValue("Note", Note ?? "");
            cmd.Parameters.AddWithValue("user_id", user_id ?? "");
            int i = cmd.ExecuteNonQuery();
            myConnection.GetLMRClose();
            return i;
        }

        /// <summary>
        /// Inserts an account transaction when ID is "" and otherwise updates the row with that ID.
        /// It returns the row's ID as a string either way.
        /// </summary>
        [WebMethod(Description="INSERT_ACC_ENTRY")]
        public string INSERT_ACC_ENTRY(string ID, string PAY_FROM, string Pay_To, string AMOUNT, string REF_NO, string PAY_DATE, string BILL_NO, string NOTE, string user_id)
        {
            // Only the exact empty string selects insert. A null ID takes the update branch, where
            // it is bound as "".
            if (ID == "")
            {
                // New rows get the fixed TRN_TYPE 2. Only USER_ID is set here, and updates write
                // UPD_USER instead.
                SqlCommand cmdins = new SqlCommand("INSERT INTO [TRN_ACCOUNTS] ([PAY_FROM] ,[Pay_To] ,[AMOUNT],[PAY_DATE],[NOTE],[USER_ID],[BILL_NO],TRN_TYPE) VALUES (@PAY_FROM,@Pay_To,@AMOUNT,@PAY_DATE,@NOTE,@user_id,@BILL_NO,2)", myConnection.GetLMR());
                cmdins.Parameters.AddWithValue("PAY_FROM", PAY_FROM ?? "");
                cmdins.Parameters.AddWithValue("Pay_To", Pay_To ?? "");
                cmdins.Parameters.AddWithValue("AMOUNT", AMOUNT ?? "");
                cmdins.Parameters.AddWithValue("PAY_DATE", PAY_DATE ?? "");
                cmdins.Parameters.AddWithValue("NOTE", NOTE ?? "");
                cmdins.Parameters.AddWithValue("user_id", user_id ?? "");
                cmdins.Parameters.AddWithValue("BILL_NO", BILL_NO ?? "");
                cmdins.ExecuteNonQuery();
                // IDENT_CURRENT returns the latest identity value issued for TRN_ACCOUNTS in any
                // session, and that value becomes the returned ID.
                SqlCommand cmdauto = new SqlCommand("SELECT IDENT_CURRENT('TRN_ACCOUNTS')", myConnection.GetLMR());
                SqlDataReader rdr = cmdauto.ExecuteReader();
                try
                {
                    while (rdr.Read())
                    {
                        // The query yields one row, so the loop assigns once. If reading fails,
                        // the empty catch leaves ID as "".
                        ID = rdr[0].ToString();
                    }
                }
                catch (Exception)
                {
                }
            }
            else
            {
                // Overwrites every editable column for that id, and records the caller in
                // UPD_USER.
                SqlCommand cmdupd = new SqlCommand("update  [TRN_ACCOUNTS] set [PAY_FROM] = @PAY_FROM,[Pay_To] =@Pay_To,[AMOUNT]=@AMOUNT,[PAY_DATE]=@PAY_DATE,[NOTE]=@NOTE,[BILL_NO]=@BILL_NO,UPD_USER=@user_id where id=@ID", myConnection.GetLMR());
                cmdupd.Parameters.AddWithValue("PAY_FROM", PAY_FROM ?? "");
                cmdupd.Parameters.AddWithValue("Pay_To", Pay_To ?? "");
                cmdupd.Parameters.AddWithValue("AMOUNT", AMOUNT ?? "");
                cmdupd.Parameters.AddWithValue("PAY_DATE", PAY_DATE ?? "");
                cmdupd.Parameters.AddWithValue("NOTE", NOTE ?? "");
                cmdupd.Parameters.AddWithValue("BILL_NO", BILL_NO ?? "");
                cmdupd.Parameters.AddWithValue("user_id", user_id ?? "");
                cmdupd.Parameters.AddWithValue("ID", ID ?? "");
                cmdupd.ExecuteNonQuery();
            }
            myConnection.GetLMRClose();
            // Returns the identity value read after an insert, or, after an update, the ID the
            // caller passed.
            return ID;
        }

        /// <summary>
        /// Creates a Book_Master row when id is "" and otherwise updates the row with that id. The
        /// returned string carries the new booking id and, when an advance is given, a payment id.
        /// </summary>
        [WebMethod(Description="INSERT_BOOKING_ENTRY")]
        public string INSERT_BOOKING_ENTRY(string id, string entry_date, string Agent_id, string Refno, string RoomType_id, string checkin_date, string No_of_Days, string checkout_date, string Guest_Name, string Contact_number, string Whatsup_number, string Price, string Noof_Rooms, string Extra_Bed, string Extra_Amount, string Total_Amount, string Advance, string advance_paidto, string Balance, string Note, string Status, string user_id)
        {
            SqlCommand cmdbook;
            // As in INSERT_ACC_ENTRY, only "" selects insert. A null id goes to the update branch
            // and is bound as "".
            if (id == "")
            {
                // entry_date is stored in CurDate. On insert the user goes to user_id, while the
                // update below writes user_upd instead.
                cmdbook = new SqlCommand("INSERT INTO [Book_Master]\r\n                           ([CurDate]\r\n                           ,[Agent_id]\r\n                           ,[Refno]\r\n                           ,[RoomType_id]\r\n                           ,[checkin_date]\r\n                           ,[No_of_Days]\r\n                           ,[checkout_date]\r\n           \r\n                           ,[Guest_Name]\r\n                           ,[Contact_number]\r\n                           ,[Whatsup_number]\r\n                           ,[Price]\r\n                           ,[Noof_Rooms]\r\n           \r\n                           ,[Extra_Bed]\r\n                           ,[Extra_Amount]\r\n                           ,[Total_Amount]\r\n                           ,[Advance]\r\n                            ,advance_paidto\r\n                           ,[Balance]\r\n                           ,[Note]\r\n                           ,[Status],user_id)\r\n                           VALUES (@entry_date,@Agent_id,@Refno,@RoomType_id,@checkin_date,@No_of_Days,@checkout_date,@Guest_Name,@Contact_number,@Whatsup_number,@Price,@Noof_Rooms,@Extra_Bed,@Extra_Amount,@Total_Amount,@Advance,@advance_paidto,@Balance,@Note,@Status,@user_id)", myConnection.GetLMR());
            }
            else
            {
                cmdbook = new SqlCommand("update  [Book_Master] set [CurDate] = @entry_date,[Agent_id] =@Agent_id,[Refno]=@Refno,[RoomType_id]=@RoomType_id,[checkin_date]=@checkin_date,[No_of_Days]=@No_of_Days ,[checkout_date] =@checkout_date,[Guest_Name]=@Guest_Name,[Contact_number]=@Contact_number,[Whatsup_number] =@Whatsup_number,[Price]=@Price,[Noof_Rooms]=@Noof_Rooms,[Extra_Bed]=@Extra_Bed,[Extra_Amount]=@Extra_Amount,[Total_Amount]=@Total_Amount,[Advance]=@Advance,advance_paidto=@advance_paidto,[Balance]=@Balance ,[Note]=@Note,[Status]=@Status,user_upd=@user_id where id=@id", myConnection.GetLMR());
                cmdbook.Parameters.AddWithValue("id", id ?? "");
            }
            // Both statements use these parameters, so they are bound once after the branch. Only
            // the update adds id.
            cmdbook.Parameters.AddWithValue("entry_date", entry_date ?? "");
            cmdbook.Parameters.AddWithValue("Agent_id", Agent_id ?? "");
            cmdbook.Parameters.AddWithValue("Refno", Refno ?? "");
            cmdbook.Parameters.AddWithValue("RoomType_id", RoomType_id ?? "");
            cmdbook.Parameters.AddWithValue("checkin_date", checkin_date ?? "");
            cmdbook.Parameters.AddWithValue("No_of_Days", No_of_Days ?? "");
            cmdbook.Parameters.AddWithValue("checkout_date", checkout_date ?? "");
            cmdbook.Parameters.AddWithValue("Guest_Name", Guest_Name ?? "");
            cmdbook.Parameters.AddWithValue("Contact_number", Contact_number ?? "");
            cmdbook.Parameters.AddWithValue("Whatsup_number", Whatsup_number ?? "");
            cmdbook.Parameters.AddWithValue("Price", Price ?? "");
            cmdbook.Parameters.AddWithValue("Noof_Rooms", Noof_Rooms ?? "");
            cmdbook.Parameters.AddWithValue("Extra_Bed", Extra_Bed ?? "");
            cmdbook.Parameters.AddWithValue("Extra_Amount", Extra_Amount ?? "");
            cmdbook.Parameters.AddWithValue("Total_Amount", Total_Amount ?? "");
            cmdbook.Parameters.AddWithValue("Advance", Advance ?? "");
            cmdbook.Parameters.AddWithValue("advance_paidto", advance_paidto ?? "");
            cmdbook.Parameters.AddWithValue("Balance", Balance ?? "");
            cmdbook.Parameters.AddWithValue("Note", Note ?? "");
            cmdbook.Parameters.AddWithValue("Status", Status ?? "");
            cmdbook.Parameters.AddWithValue("user_id", user_id ?? "");
            cmdbook.ExecuteNonQuery();
            // The identity read-back runs only for new bookings. For updates the method returns
            // the caller's id unchanged.
            if (id == "")
            {
                // Takes the latest Book_Master identity, from any session, as the new booking id.
                SqlCommand cmdauto = new SqlCommand("SELECT IDENT_CURRENT('Book_Master')", myConnection.GetLMR());
                SqlDataReader rdrauto = cmdauto.ExecuteReader();
                try
                {
                    while (rdrauto.Read())
                    {
                        // Appends a '|' separator, so booking 57 gives "57|".
                        id = rdrauto[0].ToString() + "|";
                    }
                }
                catch (Exception)
                {
                }
                // Runs whenever Advance is not exactly "", which includes a null Advance.
                if (Advance != "")
                {
                    // Reads the latest identity issued for Booking_Payment in any session. This
                    // method does not insert a payment itself.
                    SqlCommand cmdauto1 = new SqlCommand("SELECT IDENT_CURRENT('dbo.Booking_Payment')", myConnection.GetLMR());
                    rdrauto = cmdauto1.ExecuteReader();
                    try
                    {
                        while (rdrauto.Read())
                        {
                            // Completes the pair: with payment identity 12, id becomes "57|12".
                            id += rdrauto[0].ToString();
                        }
                        // Raises last_pay_id only when the new value is larger. A NULL last_pay_id
                        // makes the comparison unknown in SQL, so such a row is not updated.
                        SqlCommand cmd1 = new SqlCommand("update book_master set last_pay_id=@last_pay_id where id=@id and last_pay_id < @last_pay_id", myConnection.GetLMR());
                        // Split('|') takes the payment id from the part after the separator and
                        // the booking id from the part before it: "57|12" gives 12 and 57.
                        cmd1.Parameters.AddWithValue("last_pay_id", id.Split('|')[1]);
                        cmd1.Parameters.AddWithValue("id", id.Split('|')[0]);
                        // Runs the UPDATE through ExecuteReader, which still executes the
                        // statement. Any failure in this block is swallowed by the empty catch.
                        rdrauto = cmd1.ExecuteReader();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            myConnection.GetLMRClose();
            // Callers get "57|12" when both identities were read, "57|" when no advance applies,
            // and the original id after an update.
            return id;
        }

        /// <summary>
        /// Removes the Attachment row outright instead of setting a status, and returns the number
        /// of rows deleted (0 if the id is absent).
        /// </summary>
        public int DELETE_ATTACHMENT(string id)
        {
            SqlCommand cmd = new SqlCommand("DELETE FROM  Attachment WHERE id=@id", myConnection.GetLMR());
            cmd.Parameters.AddWithValue("@id", id);
            int i = cmd.ExecuteNonQuery();
            myConnection.GetLMRClose();
            return i;
        }

        [WebMethod(Description="GET_VEHICLE_ENTRY_ATTACHEMENT")]
        public int UPDATE_CUSTOMER_FEEDBACK(string entry_no, string Customer_Feedback)
        {
            // Updates vehicle_entry through a three-part name, so the table is in a database named
            // explicitly rather than the connection's default. The row is matched by entry_no, not
            // id.
            SqlCommand cmd = new SqlCommand("UPDATE  Veltario.dbo.vehicle_entry SET Customer_Feedback=@Customer_Feedback WHERE entry_no=@entry_no", myConnection.GetLMR());
            cmd.Parameters.AddWithValue("@entry_no", entry_no);
            cmd.Parameters.AddWithValue("@Customer_Feedback", Customer_Feedback);
            int i = cmd.ExecuteNonQuery();
            myConnection.GetLMRClose();
            return i;
        }

        /// <summary>
        /// Hands quot_no to QRCode.save_QrCode and returns 0 whatever that call does. An exception
        /// from it propagates.
        /// </summary>
        public int save_QrCode(string quot_no)
        {
            QRCode c = new QRCode();
            c.save_QrCode(quot_no);
            return 0;
        }

        [WebMethod(Description="INSERT_USER")]
        public int INSERT_USER(string username, string password, string perm_group, string Name, string Mobile_no, string Email_address, string Created_by)
        {
            // Create_date is set by the server with GETDATE(), so the caller does not supply it.
            // Created_by records who added the user.
            SqlCommand cmd = new SqlCommand("INSERT INTO UserTable(   password, username, perm_group,  Name, Mobile_no, Email_address, Create_date, Created_by)\r\n                        VALUES(   @password, @username, @perm_group,  @Name, @Mobile_no, @Email_address, GETDATE(), @Created_by)", myConnection.GetLMR());
            cmd.Parameters.AddWithValue("password", password);
            cmd.Parameters.AddWithValue("username", username);
            cmd.Parameters.AddWithValue("perm_group", perm_group);
            cmd.Parameters.AddWithValue("Name", Name);
            cmd.Parameters.AddWithValue("Mobile_no", Mobile_no);
            cmd.Parameters.AddWithValue("Email_address", Email_address);
            cmd.Parameters.AddWithValue("Created_by", Created_by);
            int i = cmd.ExecuteNonQuery();
            myConnection.GetLMRClose();
            return i;
        }

        [WebMethod(Description="UPDATE_USER")]
        public int UPDATE_USER(string username, string password, string perm_group, string Name, string Mobile_no, string Email_address, string Created_by)
        {
            // Finds the user by username and rewrites the listed fields. username is also assigned
            // its own value, so this call cannot rename a user, and 0 means the username does not
            // exist.
            SqlCommand cmd = new SqlCommand("UPDATE UserTable set  password=@password, username=@username, perm_group=@perm_group,  Name=@Name, Mobile_no=@Mobile_no, Email_address=@Email_address WHERE username=@username", myConnection.GetLMR());
            cmd.Parameters.AddWithValue("password", password);
            cmd.Parameters.AddWithValue("username", username);
            cmd.Parameters.AddWithValue("perm_group", perm_group);
            cmd.Parameters.AddWithValue("Name", Name);
            cmd.Parameters.AddWithValue("Mobile_no", Mobile_no);
            cmd.Parameters.AddWithValue("Email_address", Email_address);
            int i = cmd.ExecuteNonQuery();
            myConnection.GetLMRClose();
            return i;
        }

        [WebMethod(Description="GET_CUSTOMER_BY_ID")]
        public DataSet GET_USER_BY_USERNAME(string username)
        {
            DataSet ds = new DataSet();
            try
            {
                // Returns the named user's row, or a table with zero rows. Unlike most readers
                // here, it closes the connection only in the finally block.
                using (SqlCommand cmd = new SqlCommand("SELECT  password, username, perm_group,  Name, Mobile_no, Email_address, Create_date, Created_by FROM UserTable WHERE username=@username", myConnection.GetLMR()))
                {
                    cmd.CommandType = CommandType.Text;
                    var a = new SqlDataAdapter(cmd);
                    cmd.Parameters.AddWithValue("username", username);
                    ds = new DataSet();
                    a.Fill(ds);
                    cmd.Dispose();
                    a.Dispose();
                }
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee.Message);
            }
            finally
            {
                myConnection.GetLMRClose();
            }
            return ds;
        }

        [WebMethod(Description="GET_USER")]
        public DataSet GET_USER()
        {
            DataSet ds = new DataSet();
            try
            {
                // Lists every user with no filter. Style 103 formats Create_date as dd/mm/yyyy
                // text in a varchar(20).
                using (SqlCommand cmd = new SqlCommand("SELECT id, password, username, perm_group,  Name, Mobile_no, Email_address,CONVERT (varchar(20), Create_date, 103)  Create_date, Created_by FROM UserTable", myConnection.GetLMR()))
                {
                    cmd.CommandType = CommandType.Text;
                    var a = new SqlDataAdapter(cmd);
                    ds = new DataSet();
                    a.Fill(ds);
                    cmd.Dispose();
                    a.Dispose();
                }
                myConnection.GetLMRClose();
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee.Message);
            }
            finally
            {
                myConnection.GetLMRClose();
            }
            return ds;
        }

        /// <summary>
        /// Adds one USER_PRIVILEGE row linking USERNAME to a TYPE_ID/VALUE_ID pair and returns the
        /// affected-row count. The SqlParameter constructor takes the same unprefixed names that
        /// AddWithValue does elsewhere.
        /// </summary>
        [WebMethod(Description="GET_NOT_ASSIGNED_PAGE_BY_USER_ID")]
        public int INSERT_USER_PRIVILEGE(string USERNAME, string TYPE_ID, string VALUE_ID)
        {
            int returnValue = 0;
            using (SqlCommand cmd = new SqlCommand("INSERT INTO USER_PRIVILEGE( USERNAME, TYPE_ID, VALUE_ID)\r\n                        VALUES( @USERNAME, @TYPE_ID,@VALUE_ID)", myConnection.GetLMR()))
            {
                SqlParameter[] parameters = new SqlParameter[] { new SqlParameter("USERNAME", USERNAME), new SqlParameter("TYPE_ID", TYPE_ID), new SqlParameter("VALUE_ID", VALUE_ID) };
                cmd.Parameters.AddRange(parameters);
                returnValue = cmd.ExecuteNonQuery();
            }
            myConnection.GetLMRClose();
            return returnValue;
        }

        [WebMethod(Description="DELETE_PRIVIELGE")]
        public int DELETE_PRIVIELGE(decimal VALUE_ID, string USERNAME)
        {
            int intreturn = 0;
            // Removes every privilege row matching both VALUE_ID and USERNAME. More than one row
            // is removed if duplicates exist.
            using (SqlCommand cmd = new SqlCommand("DELETE FROM  USER_PRIVILEGE WHERE VALUE_ID=@VALUE_ID AND USERNAME=@USERNAME", myConnection.GetLMR()))
            {
                cmd.Parameters.AddWithValue("VALUE_ID", VALUE_ID);
                cmd.Parameters.AddWithValue("USERNAME", USERNAME);
                int count = cmd.ExecuteNonQuery();
                // A zero count leaves intreturn at 0, so the method returns the number of rows
                // deleted in either case.
                if (count != 0)
                {
                    intreturn = count;
                }
            }
            myConnection.GetLMRClose();
            return intreturn;
        }

        [WebMethod(Description="GET_BOOKING_DET_BYDATE")]
        public DataSet GET_BOOKING_DET_BYDATE(string dt1)
        {
            DataSet ds = new DataSet();
            try
            {
                // Selects bookings whose stay includes dt1, comparing yyyy-mm-dd strings. Both
                // checkin and checkout dates count, so a guest checking out on dt1 is still
                // listed. advance_amount is derived as Total_Amount - Balance, so 900 total with
                // 300 balance gives 600. The inner joins drop bookings whose agent or room type is
                // missing from its master table.
                using (SqlCommand cmd = new SqlCommand(" SELECT  b.ID, b.Guest_Name, a.Agent as agent_id, b.Refno as Ref_no, r.Room_type as roomtype_id, b.No_of_Days as noofdays, b.Noof_Rooms,  b.Total_Amount, Total_Amount - Balance as advance_amount, b.Balance FROM         Agent_Master as a INNER JOIN   Book_Master as b ON a.Agent_Id = b.Agent_id INNER JOIN  Room_master as r  ON b.RoomType_id = r.RoomType_Id where @dt1 between convert(varchar,checkin_date,23) and convert(varchar,Checkout_date,23)", myConnection.GetLMR()))
                {
                    cmd.CommandType = CommandType.Text;
                    // A null dt1 becomes "", which sorts below every date string and so matches no
                    // booking.
                    cmd.Parameters.AddWithValue("dt1", dt1 ?? "");
                    var a = new SqlDataAdapter(cmd);
                    ds = new DataSet();
                    a.Fill(ds);
                    a.Dispose();
                }
                myConnection.GetLMRClose();
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee.Message);
            }
            finally
            {
                myConnection.GetLMRClose();
            }
            return ds;
        }

        [WebMethod(Description="GET_BOOKING_PAYMENT_ENTRY")]
        public DataSet GET_BOOKING_PAYMENT_ENTRY()
        {
            DataSet ds = new DataSet();
            try
            {
                // The RIGHT JOIN keeps every Book_Master row. A booking with no payments appears
                // once with ID 0 and Amount 0, and one with three payments appears three times
                // with its totals repeated. pay_date is NULL on the no-payment rows.
                using (SqlCommand cmd = new SqlCommand("SELECT isnull(p.id,0) as ID , m.id as booking_id,convert(varchar,pay_date,23) as pay_date,[paid_to],isnull(Amount,0)  as Amount, p.Note,Guest_Name  AS BOOKING_NAME, convert(varchar,checkin_date,23) as checkin_date, convert(varchar,checkout_date,23) as checkout_date, isnull(Total_Amount,0) as total, isnull(Advance,0) as Advance, isnull(Balance,0) as Balance FROM [Booking_Payment] AS P right JOIN Book_Master AS M ON P.BOOKING_ID = M.ID ", myConnection.GetLMR()))
                {
                    cmd.CommandType = CommandType.Text;
                    var a = new SqlDataAdapter(cmd);
                    ds = new DataSet();
                    a.Fill(ds);
                    a.Dispose();
                }
                myConnection.GetLMRClose();
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee.Message);
            }
            finally
            {
                myConnection.GetLMRClose();
            }
            return ds;
        }

        /// <summary>
        /// Returns the dbo.user_table rows whose username and password both equal the arguments. No
        /// match gives a table with zero rows, and a failed query gives an empty DataSet.
        /// </summary>
        [WebMethod(Description="GET_USER_INFORMATION")]
        public DataSet GET_USER_INFORMATION(string Username, string Password)
        {
            DataSet ds = new DataSet();
            try
            {
                // Reads dbo.user_table, a different table name from the UserTable used by
                // INSERT_USER, UPDATE_USER and GET_USER.
                using (SqlCommand cmd = new SqlCommand("select * from dbo.user_table where username=@Username and password=@Password", myConnection.GetLMR()))
                {
                    cmd.CommandType = CommandType.Text;
                    var a = new SqlDataAdapter(cmd);
                    cmd.Parameters.AddWithValue("@Username", Username);
                    cmd.Parameters.AddWithValue("@Password", Password);
                    ds = new DataSet();
                    a.Fill(ds);
                    a.Dispose();
                }
                myConnection.GetLMRClose();
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee.Message);
            }
            finally
            {
                myConnection.GetLMRClose();
            }
            return ds;
        }
    }
}
