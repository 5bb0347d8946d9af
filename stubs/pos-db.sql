-- Stand-in POS databases for RPOS7 (the POS's SQL Server can't be had here): RPOS7 and
-- MedAudDBRPOS7 with just the tables and columns that the add-on's queries read, and
-- made-up rows. Load it as postgres: psql -v ON_ERROR_STOP=1 -f stubs/pos-db.sql
DROP DATABASE IF EXISTS "RPOS7" WITH (FORCE);
DROP DATABASE IF EXISTS "MedAudDBRPOS7" WITH (FORCE);
CREATE DATABASE "RPOS7";
CREATE DATABASE "MedAudDBRPOS7";

\connect RPOS7
CREATE TABLE addon_saas_config (addon_prod_code int, addon_service_user_id varchar(50), addon_passcode varchar(50));
INSERT INTO addon_saas_config VALUES (720, 'shop-720', 'pass-720');
CREATE TABLE med_shop_mast (msm_rad_lic_no varchar(30), msm_default int);
INSERT INTO med_shop_mast VALUES ('RAD-0001-2026', 0), ('RAD-0002-2026', 1);
CREATE TABLE counter_name (cn_ctr_code varchar(10), cn_sys_name varchar(50));
INSERT INTO counter_name VALUES ('SERVE', 'COUNTER-1');

\connect MedAudDBRPOS7
CREATE TABLE med_aud_header (audit_rowid int, mah_tran_user varchar(50));
INSERT INTO med_aud_header VALUES (1, 'admin'), (2, 'cashier');
