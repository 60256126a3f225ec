-- I5TIME tables, to follow I5_SYSTEM.sql (its variables rm, rd, ri, ro, td, ti, tt, z, c), e.g.
--   cat I5_SYSTEM.sql I5_TIME.sql | su postgres -c "psql -q -v ON_ERROR_STOP=1 -v sys=.. -v real_pw=.. -v test_pw=.. -d i5"
-- Written by ic_z.update_time / insert_time_log through the REAL DBO ZZZZ login (sql_dbo_zzzz), REAL and TEST runs
-- alike (ZZZZ_REAL_TEST); times yyyyMMddHHmmssfff as ic_z.datetime(..,0) gives them.
SET search_path = :"rm";
-- One status row per job (a group ABCD5101 or a step ABCD510101): ZZZZ_STATUS RUN, ' ' (ended) or ERROR,
-- ZZZZ_BEGIN_TIME of the step (of the group when it ended), ZZZZ_MESSAGE the error; Z_CHANGE = last status time.
CREATE TABLE ZZZZ_I_TIME_TABLE(:z, ZZZZ_JOB CHAR(10) :c, ZZZZ_REAL_TEST CHAR(4) :c, ZZZZ_STATUS CHAR(5) :c,
  ZZZZ_BEGIN_TIME CHAR(17) :c, ZZZZ_MESSAGE VARCHAR(200) :c,
  CONSTRAINT ZZZZ_I_TIME_TABLE0 PRIMARY KEY(ZZZZ_JOB,ZZZZ_REAL_TEST));
-- One row per step START / STOP: Z_ADD = when, ZZZZ_BEGIN_TIME = the step's start (STOP rows), ZZZZ_NAME = menu name.
CREATE TABLE ZZZZ_I_TIME_LOG_TABLE(:z, ZZZZ_JOB CHAR(10) :c, ZZZZ_REAL_TEST CHAR(4) :c, ZZZZ_KIND CHAR(5) :c,
  ZZZZ_BEGIN_TIME CHAR(17) :c, ZZZZ_NAME VARCHAR(200) :c);
ALTER TABLE ZZZZ_I_TIME_TABLE OWNER TO :"rd";
ALTER TABLE ZZZZ_I_TIME_LOG_TABLE OWNER TO :"rd";
GRANT SELECT ON ZZZZ_I_TIME_TABLE, ZZZZ_I_TIME_LOG_TABLE TO :"ri", :"ro", :"td", :"ti", :"tt";
RESET search_path;
