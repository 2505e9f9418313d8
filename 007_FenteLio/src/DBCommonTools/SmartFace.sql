-- The SmartFace database (SQLite, in place of SmartFace.mdb): the service creates it from this
-- file when the file is missing. One statement per table, each ending with ';'.

-- Accounts of the users who enrolled a face.
CREATE TABLE SmartFaceAccounts (
    PK INTEGER PRIMARY KEY AUTOINCREMENT,
    UserIdentity TEXT NOT NULL UNIQUE,
    UserName TEXT NOT NULL,
    Domain TEXT NOT NULL,
    ImageDirectoryName TEXT,
    SecurityPasswordHash TEXT,
    Started INTEGER NOT NULL DEFAULT 1  -- the control center's Enable (1) / Disable (0)
);

-- The enrolled accounts in the order the service checks them (<<CHECK_SERVICE_GROUP_ORDER_LIST>>).
CREATE TABLE ServiceGroupOrderList (
    OrderNo INTEGER PRIMARY KEY,
    AccountsPK INTEGER NOT NULL,
    UserIdentity TEXT NOT NULL
);

-- The events SMFEventHandle records, read by SmartFaceLog.
CREATE TABLE EventLog (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    EventTime TEXT,
    EventStatus INTEGER,
    VerificationStatus TEXT,
    UserName TEXT,
    ImageFile TEXT
);
