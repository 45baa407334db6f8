-- The settings database iCareFone.db beside the program is made from this file:
--   sqlite3 iCareFone.db < iCareFone.sql
-- Declared types decide the .NET types read back: INT gives Int32, BOOLEAN Boolean, TEXT String.
CREATE TABLE Version (softName TEXT NOT NULL, version TEXT NOT NULL, versionName TEXT NOT NULL, buildTime TEXT NOT NULL,
    productID INT NOT NULL, siteID INT NOT NULL, activityID INT NOT NULL, versionID INT NOT NULL, skipVersion TEXT NOT NULL);
INSERT INTO Version VALUES ('iCareFone Cleaner', '1.0.0.0', 'Free', '2016-08-01', 1, 1, 0, 1, '');

CREATE TABLE RegMask (name TEXT PRIMARY KEY, mask TEXT NOT NULL);

CREATE TABLE LinkTable (name TEXT PRIMARY KEY, url TEXT NOT NULL);
INSERT INTO LinkTable VALUES ('product', 'http://localhost:8000/product.html');
INSERT INTO LinkTable VALUES ('purchase', 'http://localhost:8000/purchase.html');
INSERT INTO LinkTable VALUES ('support', 'http://localhost:8000/support.html');
INSERT INTO LinkTable VALUES ('facebook', 'http://localhost:8000/facebook.html');
INSERT INTO LinkTable VALUES ('help', 'http://localhost:8000/help.html');
INSERT INTO LinkTable VALUES ('versionFile', 'http://localhost:8000/versions.xml');
INSERT INTO LinkTable VALUES ('download', 'http://localhost:8000/iCareFoneCleanerSetup.exe');

CREATE TABLE User (name TEXT, code TEXT, level INT, registerTime TEXT, effective BOOLEAN, limitTime INT, limitCount INT);

CREATE TABLE CleanTime (name TEXT PRIMARY KEY, time TEXT NOT NULL);
