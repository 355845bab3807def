-- The tests' own procedure: CacheDb reads its rows as a StoredProcedure's aCur.
CREATE DATABASE IF NOT EXISTS Test_pkg;
CREATE OR REPLACE PROCEDURE Test_pkg.GetParams() SELECT CODE, IVALUE FROM rm.RM_RCBPARAM;
