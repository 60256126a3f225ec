-- Schema of one system on PostgreSQL (db_soft "P"): schemas, login roles, framework tables, ETC rows.
-- Variables: sys = system name as in the option file (z.system_s), real_pw / test_pw = plain REAL / TEST
-- passwords (the option file holds them as ic_password.pwddb(..,"IN")). Load into a new database, as postgres:
--   su postgres -c "createdb i5"
--   su postgres -c "psql -q -v ON_ERROR_STOP=1 -v sys=MYSYS -v real_pw=REALPW -v test_pw=TESTPW -d i5" < 002_part/sql/I5_SYSTEM.sql
-- The P driver connects to database z.instance_s (here i5) on z.server_name_s (e.g. 127.0.0.1:5432).
-- Roles are cluster-wide: loading a second database for the same system keeps them (passwords are reset).
-- Names fold to lower case: I_MYSYS_REAL_MAST_ZZZZ is the schema i_mysys_real_mast_zzzz.
-- Schemas I_<S>_<REAL|TEST>_<MAST|WORK>_ZZZZ, owned by I_<S>_<REAL|TEST>_DBO_ZZZZ; INP/OUT may create in WORK.
-- Each role's search_path is its MAST_ZZZZ schema. Another permission group PPPP needs its schemas
-- I_<S>_<RT>_<MAST|WORK>_PPPP, its roles I_<S>_<RT>_<DBO|INP|OUT|LNK>_PPPP and the views
-- ZZZZ_SYS_<MAST|WORK>_PPPP_COLUMN_VIEW / _INDEX_VIEW, made as below for ZZZZ.
SELECT lower(:'sys') AS s \gset
SELECT 'i_'||:'s'||'_real_mast_zzzz' AS rm, 'i_'||:'s'||'_real_work_zzzz' AS rw,
       'i_'||:'s'||'_test_mast_zzzz' AS tm, 'i_'||:'s'||'_test_work_zzzz' AS tw,
       'i_'||:'s'||'_real_dbo_zzzz' AS rd, 'i_'||:'s'||'_real_inp_zzzz' AS ri, 'i_'||:'s'||'_real_out_zzzz' AS ro,
       'i_'||:'s'||'_test_dbo_zzzz' AS td, 'i_'||:'s'||'_test_inp_zzzz' AS ti, 'i_'||:'s'||'_test_out_zzzz' AS tt,
       'i_'||:'s'||'_real_lnk_zzzz' AS rl, 'i_'||:'s'||'_test_lnk_zzzz' AS tl \gset

-- Roles: DBO, INP, OUT log in (REAL with real_pw, TEST with test_pw); LNK is grant-only.
SELECT format('CREATE ROLE %I', r) FROM unnest(ARRAY[:'rd',:'ri',:'ro',:'td',:'ti',:'tt',:'rl',:'tl']) r
 WHERE NOT EXISTS (SELECT 1 FROM pg_roles WHERE rolname = r) \gexec
SELECT format('ALTER ROLE %I LOGIN PASSWORD %L', r, :'real_pw') FROM unnest(ARRAY[:'rd',:'ri',:'ro']) r \gexec
SELECT format('ALTER ROLE %I LOGIN PASSWORD %L', r, :'test_pw') FROM unnest(ARRAY[:'td',:'ti',:'tt']) r \gexec
SELECT format('ALTER ROLE %I SET search_path = %I', r, :'rm') FROM unnest(ARRAY[:'rd',:'ri',:'ro']) r \gexec
SELECT format('ALTER ROLE %I SET search_path = %I', r, :'tm') FROM unnest(ARRAY[:'td',:'ti',:'tt']) r \gexec

CREATE SCHEMA :"rm" AUTHORIZATION :"rd";
CREATE SCHEMA :"rw" AUTHORIZATION :"rd";
CREATE SCHEMA :"tm" AUTHORIZATION :"td";
CREATE SCHEMA :"tw" AUTHORIZATION :"td";
SELECT format('GRANT USAGE ON SCHEMA %I,%I,%I,%I TO %I', :'rm', :'rw', :'tm', :'tw', r)
  FROM unnest(ARRAY[:'rd',:'ri',:'ro',:'td',:'ti',:'tt',:'rl',:'tl']) r \gexec
GRANT CREATE ON SCHEMA :"rw" TO :"ri", :"ro";
GRANT CREATE ON SCHEMA :"tw" TO :"ti", :"tt";

-- Z_ columns as ic_z.z_create() makes them for P.
\set z 'Z_CANCEL TIMESTAMP, Z_CANCEL_PERSON CHAR(8) DEFAULT '' '' NOT NULL, Z_CHANGE TIMESTAMP, Z_CHANGE_PERSON CHAR(8) DEFAULT '' '' NOT NULL, Z_ADD TIMESTAMP DEFAULT NOW() NOT NULL, Z_ADD_PERSON CHAR(8) DEFAULT '' '' NOT NULL, Z_LAST_COMPUTER CHAR(15) DEFAULT '' '' NOT NULL, Z_LAST_JOB CHAR(10) DEFAULT '' '' NOT NULL'
\set c 'DEFAULT '' '' NOT NULL'
SET search_path = :"rm";
CREATE TABLE ZZZZ_I_MENU_TABLE(:z, ZZZZ_LANG CHAR(2) :c, ZZZZ_MENU0 CHAR(4) :c, ZZZZ_MENU1 CHAR(2) :c,
  ZZZZ_MENU2 CHAR(2) :c, ZZZZ_MENU3 CHAR(2) :c, ZZZZ_MENU CHAR(100) :c, ZZZZ_TEST CHAR(4) :c,
  ZZZZ_PERMISSION CHAR(4) :c, ZZZZ_SECURITY CHAR(1) :c, ZZZZ_PROGRAM_KIND CHAR(10) :c,
  ZZZZ_COPY1 CHAR(10) :c, ZZZZ_COPY2 CHAR(10) :c, ZZZZ_COPY3 CHAR(10) :c, ZZZZ_COPY4 CHAR(10) :c, ZZZZ_COPY5 CHAR(10) :c,
  CONSTRAINT ZZZZ_I_MENU_TABLE0 PRIMARY KEY(ZZZZ_LANG,ZZZZ_MENU0,ZZZZ_MENU1,ZZZZ_MENU2,ZZZZ_MENU3));
CREATE TABLE ZZZZ_I_PROGRAM_TABLE(:z, ZZZZ_JOB CHAR(10) :c, ZZZZ_SEQ INT DEFAULT 0 NOT NULL,
  ZZZZ_PROGRAM VARCHAR(8000) :c, CONSTRAINT ZZZZ_I_PROGRAM_TABLE0 PRIMARY KEY(ZZZZ_JOB,ZZZZ_SEQ));
CREATE TABLE ZZZZ_I_ERROR_TABLE(:z, ZZZZ_JOB CHAR(10) :c, ZZZZ_COMPUTER CHAR(15) :c, ZZZZ_ERROR VARCHAR(50000) :c);
CREATE TABLE ZZZZ_I_USE_TABLE(:z, ZZZZ_YEAR_MONTH CHAR(6) :c, ZZZZ_JOB CHAR(10) :c, ZZZZ_COMPUTER CHAR(15) :c,
  ZZZZ_PERSON CHAR(8) :c, ZZZZ_USE DECIMAL(9,0) DEFAULT 0 NOT NULL,
  CONSTRAINT ZZZZ_I_USE_TABLE0 PRIMARY KEY(ZZZZ_YEAR_MONTH,ZZZZ_JOB,ZZZZ_COMPUTER,ZZZZ_PERSON));
CREATE TABLE ZZZZ_I_DICTIONARY_TABLE(:z, ZZZZ_LANG CHAR(2) :c, ZZZZ_DATA_NAME CHAR(30) :c,
  ZZZZ_DEFAULT_TYPE CHAR(10) :c, ZZZZ_DEFAULT_LENGTH1 INT DEFAULT 0 NOT NULL, ZZZZ_DEFAULT_LENGTH2 INT DEFAULT 0 NOT NULL,
  ZZZZ_TYPE1 CHAR(1) :c, ZZZZ_TYPE2 CHAR(1) :c, ZZZZ_LENGTH1 INT DEFAULT 0 NOT NULL, ZZZZ_LENGTH2 INT DEFAULT 0 NOT NULL,
  ZZZZ_TITLE CHAR(100) :c, ZZZZ_MESSAGE CHAR(200) :c, ZZZZ_CHECK CHAR(10) :c,
  ZZZZ_CHECK61 CHAR(1000) :c, ZZZZ_CHECK62 CHAR(1000) :c, ZZZZ_CHECK63 CHAR(1000) :c,
  ZZZZ_CHECK64 CHAR(1000) :c, ZZZZ_CHECK65 CHAR(1000) :c, ZZZZ_CHECK66 CHAR(1000) :c,
  CONSTRAINT ZZZZ_I_DICTIONARY_TABLE0 PRIMARY KEY(ZZZZ_LANG,ZZZZ_DATA_NAME));
CREATE TABLE ZZZZ_I_PERMISSION_TABLE(:z, ZZZZ_NAME CHAR(30) :c, ZZZZ_PERMISSION CHAR(4) :c, ZZZZ_USER CHAR(10) :c,
  CONSTRAINT ZZZZ_I_PERMISSION_TABLE0 PRIMARY KEY(ZZZZ_NAME,ZZZZ_PERMISSION,ZZZZ_USER));
CREATE TABLE ZZZZ_I_SECURITY_JOB_TABLE(:z, ZZZZ_JOB CHAR(10) :c, ZZZZ_PERSON CHAR(8) :c,
  ZZZZ_BEGIN_DATE CHAR(8) :c, ZZZZ_END_DATE CHAR(8) :c, CONSTRAINT ZZZZ_I_SECURITY_JOB_TABLE0 PRIMARY KEY(ZZZZ_JOB,ZZZZ_PERSON));
CREATE TABLE ZZZZ_I_SECURITY_G_JOB_TABLE(:z, ZZZZ_GROUP CHAR(8) :c, ZZZZ_JOB CHAR(10) :c,
  CONSTRAINT ZZZZ_I_SECURITY_G_JOB_TABLE0 PRIMARY KEY(ZZZZ_GROUP,ZZZZ_JOB));
CREATE TABLE ZZZZ_I_SECURITY_G_TABLE(:z, ZZZZ_GROUP CHAR(8) :c, ZZZZ_PERSON CHAR(8) :c,
  ZZZZ_BEGIN_DATE CHAR(8) :c, ZZZZ_END_DATE CHAR(8) :c, CONSTRAINT ZZZZ_I_SECURITY_G_TABLE0 PRIMARY KEY(ZZZZ_GROUP,ZZZZ_PERSON));
CREATE TABLE ZZZZ_ETC_TABLE(:z, ZZZZ_KEY1 CHAR(20) :c, ZZZZ_KEY2 CHAR(30) :c, ZZZZ_ETC CHAR(1000) :c,
  CONSTRAINT ZZZZ_ETC_TABLE0 PRIMARY KEY(ZZZZ_KEY1,ZZZZ_KEY2));
INSERT INTO ZZZZ_ETC_TABLE(ZZZZ_KEY1,ZZZZ_KEY2,ZZZZ_ETC) VALUES
  ('ZZZZ_@','ZZZZ_VERSION1','5'), ('ZZZZ_@','ZZZZ_VERSION2','1'), ('ZZZZ_@','ZZZZ_DATE_JA','Y/'), ('ZZZZ_@','ZZZZ_DATE_EN','M/');
-- Menus and jobs (JA and EN): the system jobs that F1 (help), F3 (program source) and F4 (menu list)
-- start, and a demo menu ABCD0101 with one job. A job's program is one row per line (ZZZZ_SEQ order).
INSERT INTO ZZZZ_I_MENU_TABLE(ZZZZ_LANG,ZZZZ_MENU0,ZZZZ_MENU1,ZZZZ_MENU2,ZZZZ_MENU3,ZZZZ_MENU,ZZZZ_PERMISSION,ZZZZ_PROGRAM_KIND)
  SELECT l, m0, m1, m2, m3, name, 'ZZZZ', kind FROM (VALUES
  ('ZZZZ','01','01','00','System','MENU'), ('ZZZZ','01','01','01','Help','OUTPUT'),
  ('ZZZZ','01','01','11','Menu list','OUTPUT'), ('ZZZZ','01','02','00','Programs','MENU'),
  ('ZZZZ','01','02','01','Program source','OUTPUT'),
  ('ABCD','01','01','00','Demo','MENU'), ('ABCD','01','01','01','Hello','INPUT')) AS m(m0,m1,m2,m3,name,kind),
  (VALUES ('JA'),('EN')) AS g(l);
INSERT INTO ZZZZ_I_PROGRAM_TABLE(ZZZZ_JOB,ZZZZ_SEQ,ZZZZ_PROGRAM) VALUES
  ('ABCD010101',1,'[PROGRAM HELLO NOT]'), ('ABCD010101',2,'[BEGIN]'), ('ABCD010101',3,'SET{_ESC=1};'),
  ('ABCD010101',4,'[DATA]'), ('ABCD010101',5,'3,2 ''Your name'''), ('ABCD010101',6,'3,14 YOUR_NAME{20,0,/}'),
  ('ABCD010101',7,' MESSAGE{Hello, ?YOUR_NAME?};'), ('ABCD010101',8,'4,2 ''End (1)'''),
  ('ABCD010101',9,'4,14 ENDQ{1,0,9}'), ('ABCD010101',10,' IF{ENDQ=1} EXIT{_END};'),
  ('ZZZZ010101',1,'[PROGRAM HELP OUTPUT]'), ('ZZZZ010101',2,'[CONTROL 1,0,0]'), ('ZZZZ010101',3,'[LIST 4,1,19,80,1]'),
  ('ZZZZ010101',4,'[BEGIN]'), ('ZZZZ010101',5,'SET{_ESC=1, _TITLE=''Help ''+#ZZZZ_ARG_JOB};'),
  ('ZZZZ010101',6,'[DATA]'), ('ZZZZ010101',7,'3,3 ''Job        Name                                     Kind'''),
  ('ZZZZ010101',8,'0,3 JOB{10,0,U}'), ('ZZZZ010101',9,'0,14 NAME{40,0,/}'), ('ZZZZ010101',10,'0,55 KIND{10,0,U}'),
  ('ZZZZ010101',11,'[SQL]'),
  ('ZZZZ010101',12,' SQL1{SELECT ZZZZ_MENU0||ZZZZ_MENU1||ZZZZ_MENU2||ZZZZ_MENU3,ZZZZ_MENU,ZZZZ_PROGRAM_KIND FROM I_?_SYSTEM?_REAL_MAST_ZZZZ.ZZZZ_I_MENU_TABLE WHERE ZZZZ_LANG=''?_LANG?'' AND ZZZZ_MENU0||ZZZZ_MENU1||ZZZZ_MENU2||ZZZZ_MENU3=''?#ZZZZ_ARG_JOB?'' AND Z_CANCEL IS NULL};'),
  ('ZZZZ010101',13,' L: SQL1_NEXT{W_J,W_N,W_K} JUMP{E};'), ('ZZZZ010101',14,' OUTPUT{W_J,W_N,W_K};'),
  ('ZZZZ010101',15,' BACK{L};'), ('ZZZZ010101',16,' E: NOP{};'),
  ('ZZZZ010111',1,'[PROGRAM MENU_LIST OUTPUT]'), ('ZZZZ010111',2,'[CONTROL 1,0,0]'), ('ZZZZ010111',3,'[LIST 4,1,19,80,1]'),
  ('ZZZZ010111',4,'[BEGIN]'), ('ZZZZ010111',5,'SET{_ESC=1};'), ('ZZZZ010111',6,'[DATA]'),
  ('ZZZZ010111',7,'3,3 ''Job        Name                                     Kind'''),
  ('ZZZZ010111',8,'0,3 JOB{10,0,U}'), ('ZZZZ010111',9,'0,14 NAME{40,0,/}'), ('ZZZZ010111',10,'0,55 KIND{10,0,U}'),
  ('ZZZZ010111',11,'[SQL]'),
  ('ZZZZ010111',12,' SQL1{SELECT ZZZZ_MENU0||ZZZZ_MENU1||ZZZZ_MENU2||ZZZZ_MENU3,ZZZZ_MENU,ZZZZ_PROGRAM_KIND FROM I_?_SYSTEM?_REAL_MAST_ZZZZ.ZZZZ_I_MENU_TABLE WHERE ZZZZ_LANG=''?_LANG?'' AND Z_CANCEL IS NULL ORDER BY 1};'),
  ('ZZZZ010111',13,' L: SQL1_NEXT{W_J,W_N,W_K} JUMP{E};'), ('ZZZZ010111',14,' OUTPUT{W_J,W_N,W_K};'),
  ('ZZZZ010111',15,' BACK{L};'), ('ZZZZ010111',16,' E: NOP{};'),
  ('ZZZZ010201',1,'[PROGRAM SOURCE OUTPUT]'), ('ZZZZ010201',2,'[CONTROL 1,0,0]'), ('ZZZZ010201',3,'[LIST 4,1,19,80,1]'),
  ('ZZZZ010201',4,'[BEGIN]'), ('ZZZZ010201',5,'SET{_ESC=1, _TITLE=''Program ''+#ZZZZ_ARG_JOB};'), ('ZZZZ010201',6,'[DATA]'),
  ('ZZZZ010201',7,'3,3 ''Line  Text'''), ('ZZZZ010201',8,'0,3 SEQ{4,0,+}'), ('ZZZZ010201',9,'0,9 TEXT{70,0,/}'),
  ('ZZZZ010201',10,'[SQL]'),
  ('ZZZZ010201',11,' SQL1{SELECT ZZZZ_SEQ,ZZZZ_PROGRAM FROM I_?_SYSTEM?_REAL_MAST_ZZZZ.ZZZZ_I_PROGRAM_TABLE WHERE ZZZZ_JOB=''?#ZZZZ_ARG_JOB?'' AND Z_CANCEL IS NULL ORDER BY 1};'),
  ('ZZZZ010201',12,' L: SQL1_NEXT{W_S,W_T} JUMP{E};'), ('ZZZZ010201',13,' OUTPUT{W_S,W_T};'),
  ('ZZZZ010201',14,' BACK{L};'), ('ZZZZ010201',15,' E: NOP{};');
CREATE TABLE :"tm".ZZZZ_ETC_TABLE (LIKE ZZZZ_ETC_TABLE INCLUDING DEFAULTS, CONSTRAINT ZZZZ_ETC_TABLE0 PRIMARY KEY(ZZZZ_KEY1,ZZZZ_KEY2));
INSERT INTO :"tm".ZZZZ_ETC_TABLE SELECT * FROM ZZZZ_ETC_TABLE;
RESET search_path;

-- System views read by ic_sql.get_table/get_index, one pair per <MAST|WORK> in each <REAL|TEST> MAST_ZZZZ schema.
-- COLUMN_VIEW: ZZZZ_DEFAULT_LENGTH1/2 are 0 where the type has none. INDEX_VIEW: indexes named <table><n>
-- (n = ZZZZ_IX, 0 = primary key); ZZZZ_NO is the key position, from 0 in a unique index, from 1 otherwise.
SELECT format($v$CREATE VIEW %1$I.ZZZZ_SYS_%2$s_ZZZZ_COLUMN_VIEW AS
  SELECT upper(t.relname) AS ZZZZ_NAME, a.attnum AS ZZZZ_SEQ, upper(a.attname) AS ZZZZ_DATA_NAME,
    CASE a.atttypid WHEN 1042 THEN 'CHAR' WHEN 1043 THEN 'VARCHAR' WHEN 1700 THEN 'DECIMAL' WHEN 23 THEN 'INT'
      WHEN 701 THEN 'FLOAT' WHEN 1114 THEN 'TIMESTAMP' ELSE upper(format_type(a.atttypid,NULL)) END AS ZZZZ_DEFAULT_TYPE,
    COALESCE(information_schema._pg_char_max_length(a.atttypid,a.atttypmod),
      CASE a.atttypid WHEN 1700 THEN information_schema._pg_numeric_precision(a.atttypid,a.atttypmod) END,0) AS ZZZZ_DEFAULT_LENGTH1,
    CASE a.atttypid WHEN 1700 THEN COALESCE(information_schema._pg_numeric_scale(a.atttypid,a.atttypmod),0) ELSE 0 END AS ZZZZ_DEFAULT_LENGTH2,
    COALESCE(pg_get_expr(d.adbin,d.adrelid),'') AS ZZZZ_DEFAULT, CASE WHEN a.attnotnull THEN '0' ELSE '1' END AS ZZZZ_NULL
  FROM pg_class t JOIN pg_namespace n ON n.oid=t.relnamespace JOIN pg_attribute a ON a.attrelid=t.oid
  LEFT JOIN pg_attrdef d ON d.adrelid=t.oid AND d.adnum=a.attnum
  WHERE n.nspname=%3$L AND t.relkind IN ('r','v','p') AND 0<a.attnum AND NOT a.attisdropped$v$, m, mw, tab),
  format($v$CREATE VIEW %1$I.ZZZZ_SYS_%2$s_ZZZZ_INDEX_VIEW AS
  SELECT upper(t.relname) AS ZZZZ_NAME, right(i.relname,1) AS ZZZZ_IX,
    k.n-CASE WHEN x.indisunique THEN 1 ELSE 0 END AS ZZZZ_NO, upper(a.attname) AS ZZZZ_DATA_NAME
  FROM pg_index x JOIN pg_class i ON i.oid=x.indexrelid JOIN pg_class t ON t.oid=x.indrelid
  JOIN pg_namespace n ON n.oid=t.relnamespace CROSS JOIN LATERAL unnest(x.indkey::int2[]) WITH ORDINALITY k(attnum,n)
  JOIN pg_attribute a ON a.attrelid=t.oid AND a.attnum=k.attnum
  WHERE n.nspname=%3$L AND i.relname=t.relname||right(i.relname,1) AND right(i.relname,1) BETWEEN '0' AND '9'$v$, m, mw, tab)
FROM (VALUES (:'rm','MAST',:'rm'), (:'rm','WORK',:'rw'), (:'tm','MAST',:'tm'), (:'tm','WORK',:'tw')) v(m,mw,tab) \gexec

-- Owners and reading rights of what this file made.
SELECT format('ALTER %s %I.%I OWNER TO %I', CASE c.relkind WHEN 'v' THEN 'VIEW' ELSE 'TABLE' END, n.nspname, c.relname,
              CASE n.nspname WHEN :'rm' THEN :'rd' ELSE :'td' END)
  FROM pg_class c JOIN pg_namespace n ON n.oid=c.relnamespace WHERE n.nspname IN (:'rm',:'tm') AND c.relkind IN ('r','v') \gexec
SELECT format('GRANT SELECT ON ALL TABLES IN SCHEMA %I,%I TO %I', :'rm', :'tm', r)
  FROM unnest(ARRAY[:'rd',:'ri',:'ro',:'td',:'ti',:'tt']) r \gexec

-- I5TIME tables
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
