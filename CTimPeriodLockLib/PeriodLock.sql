-- The period lock: one row, the last day through which time registrations are locked.
-- Run once; a NULL date locks nothing.
CREATE TABLE t..PeriodLock (LockedTo date NULL);
INSERT INTO t..PeriodLock (LockedTo) VALUES (NULL);
