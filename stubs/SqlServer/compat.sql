-- Part of the SQL Server stand-in: what SQL Server has and PostgreSQL lacks, made in the stand-in's database.
create or replace function newid() returns uuid language sql as $$ select gen_random_uuid() $$;
create or replace function getdate() returns timestamp language sql as $$ select localtimestamp $$;
create or replace function year(timestamp) returns int language sql immutable as $$ select extract(year from $1)::int $$;
create or replace function isnull(anyelement, anyelement) returns anyelement language sql immutable as $$ select coalesce($1, $2) $$;
-- SQL Server converts '' to 1900-01-01 where a datetime is wanted
create or replace function isnull(timestamp, text) returns timestamp language sql immutable
    as $$ select coalesce($1, case when $2 = '' then timestamp '1900-01-01' else $2::timestamp end) $$;
-- + between strings
create or replace function sqlserver_concat(text, text) returns text language sql immutable as $$ select $1 || $2 $$;
create operator + (leftarg = text, rightarg = text, function = sqlserver_concat);
-- = between a string and a datetime converts the string, as SQL Server does
create or replace function sqlserver_text_eq_timestamp(text, timestamp) returns boolean language sql immutable as $$ select $1::timestamp = $2 $$;
create or replace function sqlserver_timestamp_eq_text(timestamp, text) returns boolean language sql immutable as $$ select $1 = $2::timestamp $$;
create operator = (leftarg = text, rightarg = timestamp, function = sqlserver_text_eq_timestamp, commutator = =);
create operator = (leftarg = timestamp, rightarg = text, function = sqlserver_timestamp_eq_text, commutator = =);
-- the bodies of create procedure, run by a CommandType.StoredProcedure call
create table sqlserver_procedure (name varchar(128) primary key, body text not null);
