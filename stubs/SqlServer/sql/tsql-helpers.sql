-- Stand-in for SQL Server (not the real product), handing statements on to PostgreSQL: functions
-- and operators under the T-SQL names that the rewritten statements still use. Loaded by
-- start-db.sh as the cluster's superuser before the project's schema files.

-- string + string is concatenation, as in T-SQL (NULL + 'x' stays NULL)
CREATE OR REPLACE FUNCTION tsql_concat(text, text) RETURNS text LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT $1 || $2 $$;
DROP OPERATOR IF EXISTS + (text, text);
CREATE OPERATOR + (LEFTARG = text, RIGHTARG = text, FUNCTION = tsql_concat);
-- a unary + before a string (like +'%|'+...) leaves it as it is
CREATE OR REPLACE FUNCTION tsql_plus(text) RETURNS text LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT $1 $$;
DROP OPERATOR IF EXISTS + (none, text);
CREATE OPERATOR + (RIGHTARG = text, FUNCTION = tsql_plus);

-- datetime + n / datetime - n add or subtract days
CREATE OR REPLACE FUNCTION tsql_add_days(timestamp, numeric) RETURNS timestamp LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT $1 + $2 * interval '1 day' $$;
CREATE OR REPLACE FUNCTION tsql_sub_days(timestamp, numeric) RETURNS timestamp LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT $1 - $2 * interval '1 day' $$;
DROP OPERATOR IF EXISTS + (timestamp, numeric);
DROP OPERATOR IF EXISTS - (timestamp, numeric);
CREATE OPERATOR + (LEFTARG = timestamp, RIGHTARG = numeric, FUNCTION = tsql_add_days);
CREATE OPERATOR - (LEFTARG = timestamp, RIGHTARG = numeric, FUNCTION = tsql_sub_days);

-- bit columns are boolean: they compare with 0 / 1 and take 0 / 1 on INSERT and UPDATE
CREATE OR REPLACE FUNCTION tsql_bool_eq_int(boolean, integer) RETURNS boolean LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT $1 = ($2 <> 0) $$;
CREATE OR REPLACE FUNCTION tsql_int_eq_bool(integer, boolean) RETURNS boolean LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT ($1 <> 0) = $2 $$;
CREATE OR REPLACE FUNCTION tsql_bool_ne_int(boolean, integer) RETURNS boolean LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT $1 <> ($2 <> 0) $$;
CREATE OR REPLACE FUNCTION tsql_int_ne_bool(integer, boolean) RETURNS boolean LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT ($1 <> 0) <> $2 $$;
DROP OPERATOR IF EXISTS = (boolean, integer);
DROP OPERATOR IF EXISTS = (integer, boolean);
DROP OPERATOR IF EXISTS <> (boolean, integer);
DROP OPERATOR IF EXISTS <> (integer, boolean);
CREATE OPERATOR = (LEFTARG = boolean, RIGHTARG = integer, FUNCTION = tsql_bool_eq_int, COMMUTATOR = =);
CREATE OPERATOR = (LEFTARG = integer, RIGHTARG = boolean, FUNCTION = tsql_int_eq_bool, COMMUTATOR = =);
CREATE OPERATOR <> (LEFTARG = boolean, RIGHTARG = integer, FUNCTION = tsql_bool_ne_int, COMMUTATOR = <>);
CREATE OPERATOR <> (LEFTARG = integer, RIGHTARG = boolean, FUNCTION = tsql_int_ne_bool, COMMUTATOR = <>);
UPDATE pg_cast SET castcontext = 'a' WHERE castsource = 'integer'::regtype AND casttarget = 'boolean'::regtype;

-- ISNULL(a, b); ISNULL(bit, 0)
CREATE OR REPLACE FUNCTION tsql_isnull(anycompatible, anycompatible) RETURNS anycompatible LANGUAGE sql IMMUTABLE AS $$ SELECT coalesce($1, $2) $$;
-- ISNULL(int, '') gives 0 for the empty string, as T-SQL converts '' to the number 0
CREATE OR REPLACE FUNCTION tsql_isnull(integer, text) RETURNS integer LANGUAGE sql IMMUTABLE AS $$ SELECT coalesce($1, CASE WHEN trim($2) = '' THEN 0 ELSE $2::integer END) $$;
CREATE OR REPLACE FUNCTION tsql_isnull(bigint, text) RETURNS bigint LANGUAGE sql IMMUTABLE AS $$ SELECT coalesce($1, CASE WHEN trim($2) = '' THEN 0 ELSE $2::bigint END) $$;
CREATE OR REPLACE FUNCTION tsql_isnull(boolean, integer) RETURNS boolean LANGUAGE sql IMMUTABLE AS $$ SELECT coalesce($1, $2 <> 0) $$;
-- ISNULL(@s, '') of two strings (a string variable goes to PostgreSQL as a literal of unknown type)
CREATE OR REPLACE FUNCTION tsql_isnull(text, text) RETURNS text LANGUAGE sql IMMUTABLE AS $$ SELECT coalesce($1, $2) $$;

CREATE OR REPLACE FUNCTION getdate() RETURNS timestamp LANGUAGE sql STABLE AS $$ SELECT statement_timestamp()::timestamp $$;
CREATE OR REPLACE FUNCTION newid() RETURNS uuid LANGUAGE sql VOLATILE AS $$ SELECT gen_random_uuid() $$;

-- the identity value an INSERT into table tbl just made in this session, NULL when it has no identity column (src/Session.cs
-- keeps it for SCOPE_IDENTITY() of the INSERT's scope and for @@IDENTITY)
CREATE OR REPLACE FUNCTION tsql_identity(tbl text) RETURNS numeric LANGUAGE plpgsql VOLATILE AS $$
BEGIN
  RETURN currval(pg_get_serial_sequence(tbl, (SELECT attname FROM pg_attribute WHERE attrelid = to_regclass(tbl) AND attidentity <> '' LIMIT 1)));
EXCEPTION WHEN object_not_in_prerequisite_state THEN
  RETURN NULL;
END $$;

CREATE OR REPLACE FUNCTION len(text) RETURNS integer LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT length(rtrim($1)) $$;
CREATE OR REPLACE FUNCTION charindex(text, text) RETURNS integer LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT position(lower($1) in lower($2)) $$;
CREATE OR REPLACE FUNCTION charindex(text, text, integer) RETURNS integer LANGUAGE sql IMMUTABLE STRICT AS $$
  SELECT CASE WHEN $3 <= 1 THEN position(lower($1) in lower($2))
              WHEN position(lower($1) in lower(substr($2, $3))) = 0 THEN 0
              ELSE position(lower($1) in lower(substr($2, $3))) + $3 - 1 END $$;
CREATE OR REPLACE FUNCTION stuff(text, integer, integer, text) RETURNS text LANGUAGE sql IMMUTABLE AS $$ SELECT overlay($1 placing coalesce($4, '') from $2 for $3) $$;
CREATE OR REPLACE FUNCTION isnumeric(text) RETURNS integer LANGUAGE sql IMMUTABLE AS $$
  SELECT CASE WHEN $1 ~ '^\s*[-+]?([0-9]+\.?[0-9]*|\.[0-9]+)([eE][-+]?[0-9]+)?\s*$' THEN 1 ELSE 0 END $$;
-- ISDATE('') and ISDATE(NULL) are 0 (the text cast below takes '' as 1900-01-01, so the input function itself is asked)
CREATE OR REPLACE FUNCTION isdate(text) RETURNS integer LANGUAGE plpgsql IMMUTABLE AS $$
BEGIN
  PERFORM timestamp_in(textout(coalesce($1, '')), 0, -1);
  RETURN 1;
EXCEPTION WHEN others THEN
  RETURN 0;
END $$;
CREATE OR REPLACE FUNCTION round(double precision, integer) RETURNS double precision LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT round($1::numeric, $2)::double precision $$;

-- OBJECT_ID('name') / OBJECT_ID('tempdb..#t'): the relation's oid, a T-SQL procedure's number, or NULL
CREATE TABLE IF NOT EXISTS tsql_module (name text PRIMARY KEY, kind char(1) NOT NULL, definition text NOT NULL);
CREATE OR REPLACE FUNCTION object_id(text) RETURNS integer LANGUAGE sql STABLE STRICT AS $$
  SELECT coalesce(to_regclass(CASE WHEN n LIKE '#%' THEN quote_ident(lower(n)) ELSE lower(n) END)::oid::integer,
                  (SELECT -abs(hashtext(m.name)) FROM tsql_module m WHERE m.name = lower(trim(both '[]' from n))))
  FROM (SELECT regexp_replace(regexp_replace($1, '^.*\.\.', ''), '^(\[?dbo\]?\.)', '', 'i') AS n) x $$;

-- a T-SQL integer where a datetime is expected counts days from 1900-01-01
CREATE OR REPLACE FUNCTION tsql_datetime(integer) RETURNS timestamp LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT timestamp '1900-01-01' + $1 * interval '1 day' $$;

CREATE OR REPLACE FUNCTION dateadd(part text, n numeric, d timestamp) RETURNS timestamp LANGUAGE sql IMMUTABLE STRICT AS $$
  SELECT d + trunc(n) * CASE lower(part)
    WHEN 'year' THEN interval '1 year' WHEN 'yy' THEN interval '1 year' WHEN 'yyyy' THEN interval '1 year'
    WHEN 'quarter' THEN interval '3 month' WHEN 'qq' THEN interval '3 month' WHEN 'q' THEN interval '3 month'
    WHEN 'month' THEN interval '1 month' WHEN 'mm' THEN interval '1 month' WHEN 'm' THEN interval '1 month'
    WHEN 'week' THEN interval '7 day' WHEN 'wk' THEN interval '7 day' WHEN 'ww' THEN interval '7 day'
    WHEN 'hour' THEN interval '1 hour' WHEN 'hh' THEN interval '1 hour'
    WHEN 'minute' THEN interval '1 minute' WHEN 'mi' THEN interval '1 minute' WHEN 'n' THEN interval '1 minute'
    WHEN 'second' THEN interval '1 second' WHEN 'ss' THEN interval '1 second' WHEN 's' THEN interval '1 second'
    WHEN 'millisecond' THEN interval '1 millisecond' WHEN 'ms' THEN interval '1 millisecond'
    ELSE interval '1 day' END $$;
CREATE OR REPLACE FUNCTION dateadd(part text, n numeric, d integer) RETURNS timestamp LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT dateadd(part, n, tsql_datetime(d)) $$;
CREATE OR REPLACE FUNCTION dateadd(part text, n numeric, d text) RETURNS timestamp LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT dateadd(part, n, d::timestamp) $$;

CREATE OR REPLACE FUNCTION datediff(part text, a timestamp, b timestamp) RETURNS integer LANGUAGE sql IMMUTABLE STRICT AS $$
  SELECT (CASE lower(part)
    WHEN 'year' THEN extract(year from b) - extract(year from a)
    WHEN 'yy' THEN extract(year from b) - extract(year from a)
    WHEN 'yyyy' THEN extract(year from b) - extract(year from a)
    WHEN 'quarter' THEN (extract(year from b) * 4 + extract(quarter from b)) - (extract(year from a) * 4 + extract(quarter from a))
    WHEN 'qq' THEN (extract(year from b) * 4 + extract(quarter from b)) - (extract(year from a) * 4 + extract(quarter from a))
    WHEN 'month' THEN (extract(year from b) * 12 + extract(month from b)) - (extract(year from a) * 12 + extract(month from a))
    WHEN 'mm' THEN (extract(year from b) * 12 + extract(month from b)) - (extract(year from a) * 12 + extract(month from a))
    WHEN 'm' THEN (extract(year from b) * 12 + extract(month from b)) - (extract(year from a) * 12 + extract(month from a))
    WHEN 'week' THEN ((b::date - extract(dow from b)::integer) - (a::date - extract(dow from a)::integer)) / 7
    WHEN 'wk' THEN ((b::date - extract(dow from b)::integer) - (a::date - extract(dow from a)::integer)) / 7
    WHEN 'ww' THEN ((b::date - extract(dow from b)::integer) - (a::date - extract(dow from a)::integer)) / 7
    WHEN 'hour' THEN (extract(epoch from date_trunc('hour', b)) - extract(epoch from date_trunc('hour', a))) / 3600
    WHEN 'hh' THEN (extract(epoch from date_trunc('hour', b)) - extract(epoch from date_trunc('hour', a))) / 3600
    WHEN 'minute' THEN (extract(epoch from date_trunc('minute', b)) - extract(epoch from date_trunc('minute', a))) / 60
    WHEN 'mi' THEN (extract(epoch from date_trunc('minute', b)) - extract(epoch from date_trunc('minute', a))) / 60
    WHEN 'n' THEN (extract(epoch from date_trunc('minute', b)) - extract(epoch from date_trunc('minute', a))) / 60
    WHEN 'second' THEN extract(epoch from date_trunc('second', b)) - extract(epoch from date_trunc('second', a))
    WHEN 'ss' THEN extract(epoch from date_trunc('second', b)) - extract(epoch from date_trunc('second', a))
    WHEN 's' THEN extract(epoch from date_trunc('second', b)) - extract(epoch from date_trunc('second', a))
    WHEN 'millisecond' THEN (extract(epoch from date_trunc('milliseconds', b)) - extract(epoch from date_trunc('milliseconds', a))) * 1000
    WHEN 'ms' THEN (extract(epoch from date_trunc('milliseconds', b)) - extract(epoch from date_trunc('milliseconds', a))) * 1000
    ELSE b::date - a::date END)::integer $$;
CREATE OR REPLACE FUNCTION datediff(part text, a text, b text) RETURNS integer LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT datediff(part, a::timestamp, b::timestamp) $$;
CREATE OR REPLACE FUNCTION datediff(part text, a timestamp, b text) RETURNS integer LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT datediff(part, a, b::timestamp) $$;
CREATE OR REPLACE FUNCTION datediff(part text, a text, b timestamp) RETURNS integer LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT datediff(part, a::timestamp, b) $$;

CREATE OR REPLACE FUNCTION datepart(part text, d timestamp) RETURNS integer LANGUAGE sql IMMUTABLE STRICT AS $$
  SELECT (CASE lower(part)
    WHEN 'year' THEN extract(year from d) WHEN 'yy' THEN extract(year from d) WHEN 'yyyy' THEN extract(year from d)
    WHEN 'quarter' THEN extract(quarter from d) WHEN 'qq' THEN extract(quarter from d) WHEN 'q' THEN extract(quarter from d)
    WHEN 'month' THEN extract(month from d) WHEN 'mm' THEN extract(month from d) WHEN 'm' THEN extract(month from d)
    WHEN 'dayofyear' THEN extract(doy from d) WHEN 'dy' THEN extract(doy from d) WHEN 'y' THEN extract(doy from d)
    WHEN 'week' THEN (extract(doy from d) + extract(dow from date_trunc('year', d)) - 1) / 7 + 1
    WHEN 'wk' THEN (extract(doy from d) + extract(dow from date_trunc('year', d)) - 1) / 7 + 1
    WHEN 'ww' THEN (extract(doy from d) + extract(dow from date_trunc('year', d)) - 1) / 7 + 1
    WHEN 'weekday' THEN extract(dow from d) + 1 WHEN 'dw' THEN extract(dow from d) + 1
    WHEN 'hour' THEN extract(hour from d) WHEN 'hh' THEN extract(hour from d)
    WHEN 'minute' THEN extract(minute from d) WHEN 'mi' THEN extract(minute from d) WHEN 'n' THEN extract(minute from d)
    WHEN 'second' THEN floor(extract(second from d)) WHEN 'ss' THEN floor(extract(second from d)) WHEN 's' THEN floor(extract(second from d))
    WHEN 'millisecond' THEN floor(extract(milliseconds from d))::integer % 1000 WHEN 'ms' THEN floor(extract(milliseconds from d))::integer % 1000
    ELSE extract(day from d) END)::integer $$;
CREATE OR REPLACE FUNCTION datepart(part text, d text) RETURNS integer LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT datepart(part, d::timestamp) $$;
CREATE OR REPLACE FUNCTION year(timestamp) RETURNS integer LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT extract(year from $1)::integer $$;
CREATE OR REPLACE FUNCTION month(timestamp) RETURNS integer LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT extract(month from $1)::integer $$;
CREATE OR REPLACE FUNCTION day(timestamp) RETURNS integer LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT extract(day from $1)::integer $$;

-- CONVERT(type, value, style): the style's text form of a datetime; other values as text
CREATE OR REPLACE FUNCTION tsql_convert(d timestamp, style integer) RETURNS text LANGUAGE sql IMMUTABLE STRICT AS $$
  SELECT to_char(d, CASE style
    WHEN 0 THEN 'Mon DD YYYY HH12:MIAM' WHEN 100 THEN 'Mon DD YYYY HH12:MIAM'
    WHEN 1 THEN 'MM/DD/YY' WHEN 101 THEN 'MM/DD/YYYY'
    WHEN 2 THEN 'YY.MM.DD' WHEN 102 THEN 'YYYY.MM.DD'
    WHEN 3 THEN 'DD/MM/YY' WHEN 103 THEN 'DD/MM/YYYY'
    WHEN 4 THEN 'DD.MM.YY' WHEN 104 THEN 'DD.MM.YYYY'
    WHEN 5 THEN 'DD-MM-YY' WHEN 105 THEN 'DD-MM-YYYY'
    WHEN 8 THEN 'HH24:MI:SS' WHEN 108 THEN 'HH24:MI:SS'
    WHEN 10 THEN 'MM-DD-YY' WHEN 110 THEN 'MM-DD-YYYY'
    WHEN 11 THEN 'YY/MM/DD' WHEN 111 THEN 'YYYY/MM/DD'
    WHEN 12 THEN 'YYMMDD' WHEN 112 THEN 'YYYYMMDD'
    WHEN 14 THEN 'HH24:MI:SS:MS' WHEN 114 THEN 'HH24:MI:SS:MS'
    WHEN 21 THEN 'YYYY-MM-DD HH24:MI:SS.MS' WHEN 121 THEN 'YYYY-MM-DD HH24:MI:SS.MS'
    WHEN 23 THEN 'YYYY-MM-DD'
    WHEN 126 THEN 'YYYY-MM-DD"T"HH24:MI:SS.MS' WHEN 127 THEN 'YYYY-MM-DD"T"HH24:MI:SS.MS'
    ELSE 'YYYY-MM-DD HH24:MI:SS' END) $$;
CREATE OR REPLACE FUNCTION tsql_convert(v text, style integer) RETURNS text LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT v $$;
CREATE OR REPLACE FUNCTION tsql_convert(v numeric, style integer) RETURNS text LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT v::text $$;

-- a string as a number, as T-SQL converts it ('' is 0)
CREATE OR REPLACE FUNCTION tsql_num(text) RETURNS numeric LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT CASE WHEN trim($1) = '' THEN 0 ELSE $1::numeric END $$;

-- a string compared with a datetime or a number is converted, as T-SQL converts it implicitly
-- (date strings built with + arrive as text; numbers are kept in varchar columns)
DO $$
DECLARE
  op text; fn text; pair text[];
  ops text[] := ARRAY['=', '<>', '<', '<=', '>', '>='];
  names text[] := ARRAY['eq', 'ne', 'lt', 'le', 'gt', 'ge'];
  pairs text[][] := ARRAY[ARRAY['timestamp', 'text', '$1', '$2::timestamp'], ARRAY['text', 'timestamp', '$1::timestamp', '$2'],
                          ARRAY['integer', 'text', '$1::numeric', 'tsql_num($2)'], ARRAY['text', 'integer', 'tsql_num($1)', '$2::numeric'],
                          ARRAY['bigint', 'text', '$1::numeric', 'tsql_num($2)'], ARRAY['text', 'bigint', 'tsql_num($1)', '$2::numeric']];
BEGIN
  FOR i IN 1 .. array_length(pairs, 1) LOOP
    FOR j IN 1 .. array_length(ops, 1) LOOP
      fn := format('tsql_%s_%s_%s', names[j], pairs[i][1], pairs[i][2]);
      EXECUTE format('CREATE OR REPLACE FUNCTION %s(%s, %s) RETURNS boolean LANGUAGE sql IMMUTABLE STRICT AS %L',
                     fn, pairs[i][1], pairs[i][2], format('SELECT %s %s %s', pairs[i][3], ops[j], pairs[i][4]));
      EXECUTE format('DROP OPERATOR IF EXISTS %s (%s, %s)', ops[j], pairs[i][1], pairs[i][2]);
      EXECUTE format('CREATE OPERATOR %s (LEFTARG = %s, RIGHTARG = %s, FUNCTION = %s)', ops[j], pairs[i][1], pairs[i][2], fn);
    END LOOP;
  END LOOP;
END $$;

-- tsql_module holds the T-SQL stored procedures' text, as CREATE PROCEDURE gave it (src/Modules.cs runs them)
GRANT ALL ON tsql_module TO PUBLIC;

-- LEN of a number: SQL Server converts the number to its text first (System_File.FileID is bigint; SystemFile.getFileId
-- takes LEN(FileID))
CREATE OR REPLACE FUNCTION len(bigint) RETURNS integer LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT length($1::text) $$;
CREATE OR REPLACE FUNCTION len(integer) RETURNS integer LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT length($1::text) $$;
CREATE OR REPLACE FUNCTION len(numeric) RETURNS integer LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT length($1::text) $$;
-- ISNULL of a datetime with '': SQL Server converts '' to 1900-01-01 (ChargeStandardCustomerLog: ISNULL(ContractGetHouseDate,''))
CREATE OR REPLACE FUNCTION tsql_isnull(timestamp, text) RETURNS timestamp LANGUAGE sql IMMUTABLE AS $$
  SELECT coalesce($1, CASE WHEN trim($2) = '' THEN timestamp '1900-01-01' ELSE $2::timestamp END) $$;

-- OBJECT_SCHEMA_NAME / OBJECT_NAME of an OBJECT_ID, QUOTENAME of a name (MemberManager/ProjectManagerArchiveImport resolves its
-- import table's full name with them)
CREATE OR REPLACE FUNCTION object_schema_name(integer) RETURNS text LANGUAGE sql STABLE STRICT AS $$
  SELECT CASE WHEN n.nspname = 'public' THEN 'dbo' ELSE n.nspname END FROM pg_class c JOIN pg_namespace n ON n.oid = c.relnamespace WHERE c.oid = $1::oid $$;
CREATE OR REPLACE FUNCTION object_name(integer) RETURNS text LANGUAGE sql STABLE STRICT AS $$
  SELECT coalesce((SELECT relname::text FROM pg_class WHERE oid = $1::oid), (SELECT m.name FROM tsql_module m WHERE -abs(hashtext(m.name)) = $1)) $$;
CREATE OR REPLACE FUNCTION quotename(text) RETURNS text LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT '[' || replace($1, ']', ']]') || ']' $$;

-- REPLICATE(s, n): s repeated n times (NULL when n is negative, as in SQL Server)
CREATE OR REPLACE FUNCTION replicate(text, integer) RETURNS text LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT CASE WHEN $2 < 0 THEN NULL ELSE repeat($1, $2) END $$;

-- text written to an integer column (INSERT / UPDATE) is converted as SQL Server converts it: '' is 0 (StudyAdd saves
-- FileID ''); src/TSql.cs hands a VALUES item '' on as text
CREATE OR REPLACE FUNCTION tsql_int2(text) RETURNS smallint LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT CASE WHEN trim($1) = '' THEN 0 ELSE int2in(textout($1)) END $$;
CREATE OR REPLACE FUNCTION tsql_int4(text) RETURNS integer LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT CASE WHEN trim($1) = '' THEN 0 ELSE int4in(textout($1)) END $$;
CREATE OR REPLACE FUNCTION tsql_int8(text) RETURNS bigint LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT CASE WHEN trim($1) = '' THEN 0 ELSE int8in(textout($1)) END $$;
DROP CAST IF EXISTS (text AS smallint);
DROP CAST IF EXISTS (text AS integer);
DROP CAST IF EXISTS (text AS bigint);
CREATE CAST (text AS smallint) WITH FUNCTION tsql_int2(text) AS ASSIGNMENT;
CREATE CAST (text AS integer) WITH FUNCTION tsql_int4(text) AS ASSIGNMENT;
CREATE CAST (text AS bigint) WITH FUNCTION tsql_int8(text) AS ASSIGNMENT;
-- a tinyint column: smallint under its own name, so that a result gives it back as tinyint (src/Session.cs)
DROP DOMAIN IF EXISTS tinyint;
CREATE DOMAIN tinyint AS smallint;

-- text as a datetime ('' written to a datetime column, compared with one, or CAST): '' is 1900-01-01, as SQL Server converts
-- it (MemberSignAdd saves an empty SignDate; src/Session.cs sends an empty string parameter PostgreSQL refuses as text)
CREATE OR REPLACE FUNCTION tsql_timestamp(text) RETURNS timestamp LANGUAGE sql STABLE STRICT AS $$
  SELECT CASE WHEN trim($1) = '' THEN timestamp '1900-01-01' ELSE timestamp_in(textout($1), 0, -1) END $$;
DROP CAST IF EXISTS (text AS timestamp);
CREATE CAST (text AS timestamp) WITH FUNCTION tsql_timestamp(text) AS ASSIGNMENT;
