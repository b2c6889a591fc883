-- The tests' data for the tables that the service only reads; ./run.sh test loads it into the fresh database.
INSERT INTO STATUS_master VALUES (1, 'Confirmed', 1), (2, 'Cancelled', 1), (3, 'Archived', 0);
INSERT INTO Room_master VALUES (1, 'Single', 1), (2, 'Deluxe', 1), (3, 'Suite', 1), (4, 'Closed', 0);
INSERT INTO agent_master VALUES (1, 'Walk-in', 1), (2, 'Agency', 1), (3, 'Old agent', 0);
INSERT INTO ACCOUNTS VALUES (10, 'Cash', 3, 1), (11, 'Bank', 3, 1), (12, 'Old bank', 3, 0), (20, 'Rent', 4, 1), (21, 'Cleaning', 4, 1);
INSERT INTO vehicle_status VALUES (7, 'Ready', 'R', 2), (8, 'Waiting', 'W', 1);
INSERT INTO insurance_company VALUES (1, 'Gulf', 'G', '0501', 'gulf@example.com', 'gulf', 'pw1'), (2, 'Star', 'S', '0502', 'star@example.com', 'star', 'pw2');
INSERT INTO Attachment VALUES (1), (2);
INSERT INTO Veltario.dbo.vehicle_entry (entry_no) VALUES ('E-1');
