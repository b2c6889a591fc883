-- Schema of the booking service's database (T-SQL): the tables and columns that WS_BOOKING.asmx.cs reads and writes.
CREATE TABLE customers (id int IDENTITY(1,1) NOT NULL, l1name nvarchar(200), l2name nvarchar(200), contact_info nvarchar(200), Vat_No nvarchar(50), Address nvarchar(500), Contact_No nvarchar(50), Contact_Name nvarchar(200), Email nvarchar(200), Building_No nvarchar(50), Street_Name nvarchar(200), District nvarchar(200), City nvarchar(200), Country nvarchar(200), Postal_Code nvarchar(50), Additional_No nvarchar(50), Other_Buyer_Id nvarchar(50), Status int DEFAULT 1);
CREATE TABLE locations (id int IDENTITY(1,1) NOT NULL, l1name nvarchar(200), l2name nvarchar(200), Status int DEFAULT 1);
CREATE TABLE company (id int IDENTITY(1,1) NOT NULL, l1name nvarchar(200), l2name nvarchar(200), telephone nvarchar(50), fax nvarchar(50), l1address nvarchar(500), l2address nvarchar(500), logo varbinary(8000), logo_name nvarchar(200), VAT_NO nvarchar(50), Vat_Percent decimal(18,2), Status int DEFAULT 1);
CREATE TABLE insurance_company (id int NOT NULL, l1name nvarchar(200), l2name nvarchar(200), Mobile nvarchar(50), Email nvarchar(200), Username nvarchar(100), Password nvarchar(100));
CREATE TABLE STATUS_master (status_Id int NOT NULL, STATUS nvarchar(100), flag int);
CREATE TABLE Room_master (RoomType_Id int NOT NULL, Room_Type nvarchar(100), flag int);
CREATE TABLE agent_master (agent_id int NOT NULL, agent nvarchar(200), flag int);
CREATE TABLE ACCOUNTS (ACC_NO int NOT NULL, ACC_NAME nvarchar(200), ACC_TYPE int, flag int);
CREATE TABLE TRN_ACCOUNTS (ID int IDENTITY(1,1) NOT NULL, PAY_FROM int, Pay_To int, AMOUNT decimal(18,2), PAY_DATE datetime, BOOKING_ID int, REF_NO nvarchar(50), NOTE nvarchar(500), BILL_NO nvarchar(50), USER_ID nvarchar(100), PAYMENT_ID int, TRN_TYPE int, UPD_USER nvarchar(100));
CREATE TABLE Book_Master (id int IDENTITY(1,1) NOT NULL, CurDate datetime, Agent_id int, Refno nvarchar(50), RoomType_id int, checkin_date datetime, No_of_Days int, checkout_date datetime, Guest_Name nvarchar(200), Contact_number nvarchar(50), Whatsup_number nvarchar(50), Price decimal(18,2), Noof_Rooms int, Extra_Bed int, Extra_Amount decimal(18,2), Total_Amount decimal(18,2), Advance decimal(18,2), advance_paidto nvarchar(100), Balance decimal(18,2), Note nvarchar(500), Status int, user_id nvarchar(100), user_upd nvarchar(100), last_pay_id int DEFAULT 0);
CREATE TABLE Booking_Payment (id int IDENTITY(1,1) NOT NULL, booking_id int, pay_date datetime, paid_to nvarchar(100), Amount decimal(18,2), Note nvarchar(500), user_id nvarchar(100));
CREATE TABLE UserTable (id int IDENTITY(1,1) NOT NULL, password nvarchar(100), username nvarchar(100), perm_group nvarchar(100), Name nvarchar(200), Mobile_no nvarchar(50), Email_address nvarchar(200), Create_date datetime, Created_by nvarchar(100));
CREATE TABLE USER_PRIVILEGE (USERNAME nvarchar(100), TYPE_ID nvarchar(50), VALUE_ID decimal(18,0));
CREATE TABLE vehicle_status (id int NOT NULL, l1name nvarchar(200), l2name nvarchar(200), sno int);
CREATE TABLE Attachment (id int NOT NULL);
CREATE TABLE Veltario.dbo.vehicle_entry (entry_no nvarchar(50) NOT NULL, Customer_Feedback nvarchar(4000));
GO
-- What GET_USER_INFORMATION reads: the users that INSERT_USER and UPDATE_USER write.
CREATE VIEW user_table AS SELECT * FROM UserTable
GO
-- GET_BOOKING_DASHBOARD: one row a check-in date, rooms booked by room type, and the bookings of that date.
CREATE VIEW v_Book_summary AS
SELECT b.checkin_date AS Book_date, COUNT(*) AS Total_rooms,
    SUM(CASE WHEN r.Room_Type = 'Deluxe' THEN b.Noof_Rooms ELSE 0 END) AS Deluxe_qty,
    SUM(CASE WHEN r.Room_Type = 'Premium' THEN b.Noof_Rooms ELSE 0 END) AS Premium_qty,
    SUM(CASE WHEN r.Room_Type = 'Single' THEN b.Noof_Rooms ELSE 0 END) AS Single_qty,
    SUM(CASE WHEN r.Room_Type = 'Bedspace' THEN b.Noof_Rooms ELSE 0 END) AS Bedspace_qty,
    SUM(CASE WHEN r.Room_Type = 'Doormtry' THEN b.Noof_Rooms ELSE 0 END) AS Doormtry_qty,
    SUM(CASE WHEN r.Room_Type IN ('Deluxe', 'Premium', 'Single', 'Bedspace', 'Doormtry') THEN 0 ELSE b.Noof_Rooms END) AS Other_qty,
    SUM(b.Noof_Rooms) AS Total_qty
FROM Book_Master AS b INNER JOIN Room_master AS r ON b.RoomType_id = r.RoomType_Id
GROUP BY b.checkin_date
