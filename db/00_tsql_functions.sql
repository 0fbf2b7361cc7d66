-- T-SQL built-ins that the project's SQL calls, as PostgreSQL functions, for the SQL Server stand-in
-- (stubs/SqlServer). Loaded first; the stand-in's sessions use search_path public, pg_catalog so that the
-- aggregates below (SQL Server's result types for SUM) take the place of PostgreSQL's.

-- text + text concatenates, as in T-SQL
CREATE OPERATOR + (LEFTARG = text, RIGHTARG = text, FUNCTION = textcat);

CREATE FUNCTION getdate() RETURNS timestamp(3) LANGUAGE sql STABLE AS $$ SELECT statement_timestamp()::timestamp(3) $$;
CREATE FUNCTION getutcdate() RETURNS timestamp(3) LANGUAGE sql STABLE AS $$ SELECT (statement_timestamp() AT TIME ZONE 'UTC')::timestamp(3) $$;
CREATE FUNCTION sysdatetime() RETURNS timestamp LANGUAGE sql STABLE AS $$ SELECT statement_timestamp()::timestamp $$;
CREATE FUNCTION newid() RETURNS uuid LANGUAGE sql VOLATILE AS $$ SELECT gen_random_uuid() $$;
CREATE FUNCTION "isnull"(anycompatible, anycompatible) RETURNS anycompatible LANGUAGE sql IMMUTABLE AS $$ SELECT coalesce($1, $2) $$;
CREATE FUNCTION len(text) RETURNS int LANGUAGE sql IMMUTABLE AS $$ SELECT length(rtrim($1)) $$;
CREATE FUNCTION charindex(text, text, int DEFAULT 1) RETURNS int LANGUAGE sql IMMUTABLE AS $$
  SELECT CASE WHEN $1 IS NULL OR $2 IS NULL THEN NULL
              WHEN strpos(substr($2, greatest($3, 1)), $1) = 0 THEN 0
              ELSE strpos(substr($2, greatest($3, 1)), $1) + greatest($3, 1) - 1 END $$;
CREATE FUNCTION round(double precision, int) RETURNS double precision LANGUAGE sql IMMUTABLE AS $$ SELECT round($1::numeric, $2)::double precision $$;

-- SCOPE_IDENTITY() / @@IDENTITY: the last identity (sequence) value this session made, or NULL
CREATE FUNCTION scope_identity() RETURNS numeric LANGUAGE plpgsql VOLATILE AS $$
BEGIN RETURN lastval(); EXCEPTION WHEN object_not_in_prerequisite_state THEN RETURN NULL; END $$;

-- date parts as T-SQL names them (the stand-in passes the part as a string: DATEDIFF(dd, a, b) -> datediff('dd', a, b))
CREATE FUNCTION tsql_datepart_name(text) RETURNS text LANGUAGE sql IMMUTABLE AS $$
  SELECT CASE lower($1)
    WHEN 'yy' THEN 'year' WHEN 'yyyy' THEN 'year' WHEN 'qq' THEN 'quarter' WHEN 'q' THEN 'quarter'
    WHEN 'mm' THEN 'month' WHEN 'm' THEN 'month' WHEN 'dy' THEN 'doy' WHEN 'y' THEN 'doy' WHEN 'dayofyear' THEN 'doy'
    WHEN 'dd' THEN 'day' WHEN 'd' THEN 'day' WHEN 'wk' THEN 'week' WHEN 'ww' THEN 'week'
    WHEN 'dw' THEN 'weekday' WHEN 'w' THEN 'weekday' WHEN 'hh' THEN 'hour' WHEN 'mi' THEN 'minute' WHEN 'n' THEN 'minute'
    WHEN 'ss' THEN 'second' WHEN 's' THEN 'second' WHEN 'ms' THEN 'millisecond' ELSE lower($1) END $$;

CREATE FUNCTION dateadd(text, double precision, timestamp) RETURNS timestamp LANGUAGE sql IMMUTABLE AS $$
  SELECT CASE tsql_datepart_name($1)
    WHEN 'year' THEN $3 + make_interval(years => trunc($2)::int)
    WHEN 'quarter' THEN $3 + make_interval(months => 3 * trunc($2)::int)
    WHEN 'month' THEN $3 + make_interval(months => trunc($2)::int)
    WHEN 'week' THEN $3 + make_interval(weeks => trunc($2)::int)
    WHEN 'hour' THEN $3 + make_interval(hours => trunc($2)::int)
    WHEN 'minute' THEN $3 + make_interval(mins => trunc($2)::int)
    WHEN 'second' THEN $3 + make_interval(secs => trunc($2))
    WHEN 'millisecond' THEN $3 + make_interval(secs => trunc($2) / 1000)
    ELSE $3 + make_interval(days => trunc($2)::int) END $$;

-- DATEDIFF counts the boundaries crossed between the two dates, as T-SQL does
CREATE FUNCTION datediff(text, timestamp, timestamp) RETURNS int LANGUAGE sql IMMUTABLE AS $$
  SELECT CASE tsql_datepart_name($1)
    WHEN 'year' THEN extract(year FROM $3)::int - extract(year FROM $2)::int
    WHEN 'quarter' THEN (extract(year FROM $3)::int - extract(year FROM $2)::int) * 4 + extract(quarter FROM $3)::int - extract(quarter FROM $2)::int
    WHEN 'month' THEN (extract(year FROM $3)::int - extract(year FROM $2)::int) * 12 + extract(month FROM $3)::int - extract(month FROM $2)::int
    WHEN 'week' THEN (($3::date - extract(dow FROM $3)::int) - ($2::date - extract(dow FROM $2)::int)) / 7
    WHEN 'hour' THEN (extract(epoch FROM date_trunc('hour', $3) - date_trunc('hour', $2)) / 3600)::int
    WHEN 'minute' THEN (extract(epoch FROM date_trunc('minute', $3) - date_trunc('minute', $2)) / 60)::int
    WHEN 'second' THEN extract(epoch FROM date_trunc('second', $3) - date_trunc('second', $2))::int
    WHEN 'millisecond' THEN (extract(epoch FROM $3 - $2) * 1000)::int
    ELSE $3::date - $2::date END $$;

CREATE FUNCTION datepart(text, timestamp) RETURNS int LANGUAGE sql IMMUTABLE AS $$
  SELECT CASE tsql_datepart_name($1)
    WHEN 'weekday' THEN extract(dow FROM $2)::int + 1
    WHEN 'millisecond' THEN (extract(milliseconds FROM $2)::int % 1000)
    ELSE date_part(tsql_datepart_name($1), $2)::int END $$;
CREATE FUNCTION year(timestamp) RETURNS int LANGUAGE sql IMMUTABLE AS $$ SELECT extract(year FROM $1)::int $$;
CREATE FUNCTION month(timestamp) RETURNS int LANGUAGE sql IMMUTABLE AS $$ SELECT extract(month FROM $1)::int $$;
CREATE FUNCTION day(timestamp) RETURNS int LANGUAGE sql IMMUTABLE AS $$ SELECT extract(day FROM $1)::int $$;

-- SQL Server's SUM of int is int, of bigint is bigint (PostgreSQL gives bigint/numeric)
CREATE AGGREGATE sum(int4) (SFUNC = int4pl, STYPE = int4, COMBINEFUNC = int4pl, PARALLEL = SAFE);
CREATE AGGREGATE sum(int8) (SFUNC = int8pl, STYPE = int8, COMBINEFUNC = int8pl, PARALLEL = SAFE);

-- Parameters of type tsql hold T-SQL text (filters, ORDER BY lists, table names): the stand-in rewrites
-- their values into PostgreSQL's dialect before calling a procedure, e.g. va_Pager201301("SqlFilter" tsql, ...)
CREATE DOMAIN tsql AS text;
