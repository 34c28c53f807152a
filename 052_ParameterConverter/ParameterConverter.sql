-- The converter's mapping database, ParameterConverter.db3 (beside ParameterConverter.dll), in its plainest form.
-- Made from this script: sqlite3 ParameterConverter.db3 < ParameterConverter.sql
-- Group and index columns are INT (the converter reads them as Int32), ids and list indexes INTEGER (Int64).

-- An old drive (a DriveWindow file's product family and system software version) and a target drive (its family
-- key and the file version a loaded target parameter file gets).
CREATE TABLE VersionInfo (VersionID INTEGER PRIMARY KEY, ProductVersion TEXT, SoftwareVersion TEXT, Version TEXT);
INSERT INTO VersionInfo VALUES (1, 'ACS800', 'ASXR7360', NULL);
INSERT INTO VersionInfo VALUES (2, 'ACSX80', NULL, '2.0.0');

CREATE TABLE ParameterGroup (GID INTEGER PRIMARY KEY, GroupName TEXT);
INSERT INTO ParameterGroup VALUES (1, 'Start Stop');

-- Old parameter group.index to new group.index, per old and new version; Rule is C# setting result (optional).
CREATE TABLE Conversion (ID INTEGER PRIMARY KEY, OldVersion INTEGER, NewVersion INTEGER, GID INTEGER,
  OldGroupID INT, OldIndexID INT, NewGroupID INT, NewIndexID INT,
  CanUpdate INTEGER, ReferenceID INTEGER, DependentParamID INTEGER, Rule TEXT);
INSERT INTO Conversion VALUES (1, 1, 2, 1, 10, 1, 20, 1, 1, 0, 0, NULL);
INSERT INTO Conversion VALUES (2, 1, 2, 1, 11, 2, 21, 2, 1, 0, 0, NULL);

CREATE VIEW ConversionView AS
  SELECT ID, OldVersion, NewVersion, OldGroupID, OldIndexID, NewGroupID, NewIndexID, CanUpdate, ReferenceID,
         DependentParamID, Rule
  FROM Conversion;

CREATE VIEW WizardView AS
  SELECT Conversion.ID, Conversion.GID, Conversion.OldVersion, Conversion.NewVersion,
         Conversion.NewVersion AS TargetDriveVersion, Conversion.OldGroupID, Conversion.OldIndexID,
         Conversion.NewGroupID, Conversion.NewIndexID, ParameterGroup.GroupName, Conversion.ReferenceID, Conversion.Rule
  FROM Conversion JOIN ParameterGroup ON ParameterGroup.GID = Conversion.GID;

-- Old list value to new list value of a conversion (ParameterID = Conversion.ID).
CREATE TABLE ValueList (ParameterID INTEGER, OldIndex INTEGER, NewIndex INTEGER);
INSERT INTO ValueList VALUES (2, 1, 2);

-- Per-version settings (Option: FBA, IsNo, EncoderModule, MaximumSpeed, SpeedScaling, IndexCheckList, ValueCheckList,
-- ApplicationMacro, TorqueSelector, ConstantSpeedFunction, ReferrenceParams, ValueListToValueParams).
CREATE TABLE Lookup (VersionID INTEGER, Option TEXT, Value TEXT);

-- Source positions (group.index, comma-separated) exempted per target version (ID = VersionID).
CREATE TABLE ExemptionHandler (ID INTEGER PRIMARY KEY, CommonExemption TEXT, ExemptionFrmWiz TEXT, ExemptionFrmNullRef TEXT);

-- A conversion whose source depends on another source parameter's value (ConvertID = Conversion.ID).
CREATE TABLE ReferenceParameters (ID INTEGER PRIMARY KEY, ConvertID INTEGER, RefParamGroup INT, RefParamIndex INT);
CREATE TABLE RefParameterOptions (RefID INTEGER, Value INTEGER, SourceParameterGroup INT, SourceParameterIndex INT,
  SourceParameterValue INT);
