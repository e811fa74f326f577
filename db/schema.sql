-- The database of the web calendar site, for PostgreSQL: its tables, seed rows, and one function per
-- stored procedure that the DAL calls, named exactly as the DAL names it. The SQL Server stand-in
-- (stubs/SqlServerStandIn) calls each function with the DAL's input parameters by name (lower-cased,
-- without @); output parameters are the result columns of the same names; other calls return rows.
-- Table columns are named apart from the parameters (user_id, not userid), so that a bare name in a
-- function's body is always its parameter.
-- Codes: account status 'ACT' active, 'BLK' blocked, 'DEL' deleted; event type 'E' event,
-- 'A' appointment, 'T' task; share status 'S' shared with every user, anything else private; reminder
-- mode 'N' none, anything else asks for a reminder; invitation status 'P' pending, else as answered;
-- invitation type 'G' to a group, 'E' to an event, anything else a reply.

CREATE TABLE tbl_questions (
	question_id bigserial PRIMARY KEY,
	question_text text NOT NULL
);

CREATE TABLE tbl_users (
	user_id bigserial PRIMARY KEY,
	user_name text NOT NULL UNIQUE,
	user_pwd text NOT NULL,
	first_name text NOT NULL,
	last_name text NOT NULL,
	address_1 text NOT NULL,
	address_2 text,
	mobile_1 text,
	mobile_2 text,
	phone_no text,
	email_id text NOT NULL,
	question_id bigint NOT NULL REFERENCES tbl_questions,
	secure_answer text NOT NULL,
	user_style text,
	account_status text NOT NULL DEFAULT 'ACT',
	register_date timestamp NOT NULL,
	is_admin boolean NOT NULL DEFAULT false
);

CREATE TABLE tbl_lookup (
	lookup_name text PRIMARY KEY,
	lookup_value text NOT NULL
);

CREATE TABLE tbl_schemes (
	scheme_id serial PRIMARY KEY,
	scheme_name text NOT NULL
);

CREATE TABLE tbl_groups (
	group_id bigserial PRIMARY KEY,
	owner_id bigint NOT NULL REFERENCES tbl_users,
	group_name text NOT NULL,
	created_date timestamp NOT NULL,
	group_description text NOT NULL,
	is_deleted boolean NOT NULL DEFAULT false
);

-- is_valid: the member has accepted the group's invitation
CREATE TABLE tbl_group_members (
	group_id bigint REFERENCES tbl_groups,
	member_id bigint REFERENCES tbl_users,
	is_valid boolean NOT NULL DEFAULT false,
	PRIMARY KEY (group_id, member_id)
);

-- group_id NULL: no group (the DAL sends 0)
CREATE TABLE tbl_calendars (
	calendar_id bigserial PRIMARY KEY,
	user_id bigint NOT NULL REFERENCES tbl_users,
	calendar_name text NOT NULL,
	created_date timestamp NOT NULL,
	calendar_description text NOT NULL,
	group_id bigint REFERENCES tbl_groups,
	scheme_id int NOT NULL REFERENCES tbl_schemes
);

CREATE TABLE tbl_categories (
	category_id bigserial PRIMARY KEY,
	category_name text NOT NULL
);

-- category_id 0: none; reminder_sent: when its reminder went out
CREATE TABLE tbl_events (
	event_id bigserial PRIMARY KEY,
	user_id bigint NOT NULL REFERENCES tbl_users,
	calendar_id bigint NOT NULL REFERENCES tbl_calendars,
	start_date timestamp NOT NULL,
	end_date timestamp NOT NULL,
	event_title text NOT NULL,
	event_type text NOT NULL,
	event_description text NOT NULL,
	event_status text NOT NULL,
	share_status text NOT NULL,
	event_location text NOT NULL,
	reminder_mode text NOT NULL,
	recurring_mode text NOT NULL,
	category_id bigint NOT NULL DEFAULT 0,
	reminder_sent timestamp
);

CREATE TABLE tbl_comments (
	comment_id bigserial PRIMARY KEY,
	event_id bigint NOT NULL REFERENCES tbl_events,
	user_id bigint NOT NULL REFERENCES tbl_users,
	comment_text text NOT NULL,
	post_date timestamp NOT NULL
);

-- ref_id: the group or event that the invitation is about
CREATE TABLE tbl_invitations (
	invitation_id bigserial PRIMARY KEY,
	invitation_title text NOT NULL,
	sender_id bigint NOT NULL REFERENCES tbl_users,
	reciever_id bigint NOT NULL REFERENCES tbl_users,
	sent_date timestamp NOT NULL,
	invitation_status text NOT NULL,
	ref_id bigint NOT NULL,
	invitation_type text NOT NULL,
	invitation_description text NOT NULL
);

-- is_valid: the tagged person has accepted
CREATE TABLE tbl_tags (
	tag_id bigserial PRIMARY KEY,
	tagged_by bigint NOT NULL REFERENCES tbl_users,
	tagged_date timestamp NOT NULL,
	email_id text NOT NULL,
	group_id bigint NOT NULL REFERENCES tbl_groups,
	is_valid boolean NOT NULL DEFAULT false
);

-- A holiday put into several calendars is one row per calendar.
CREATE TABLE tbl_holidays (
	holiday_id bigserial PRIMARY KEY,
	calendar_id bigint NOT NULL REFERENCES tbl_calendars,
	holiday_date timestamp NOT NULL,
	holiday_description text NOT NULL,
	holiday_title text NOT NULL
);

-- The CMS pages, as CMSDal's own SQL names them
CREATE TABLE tblcms (
	pgId serial PRIMARY KEY,
	pgname text NOT NULL UNIQUE,
	pgData text NOT NULL
);

INSERT INTO tbl_questions (question_text) VALUES
	('What is your mother''s maiden name?'),
	('What was the name of your first pet?'),
	('In which city were you born?'),
	('What was the name of your first school?');

INSERT INTO tbl_schemes (scheme_name) VALUES ('Classic'), ('Seasons'), ('Landscapes');

INSERT INTO tbl_lookup (lookup_name, lookup_value) VALUES ('AppSettings', '');

INSERT INTO tblcms (pgname, pgData) VALUES ('Home', ''), ('About', ''), ('Help', '');

-- Accounts, log-in, settings, administration (UserManagment)

-- Register a user: Status 1 when created, -1 when the user name is taken.
CREATE FUNCTION "spUserManagement;1"(username text, pwd text, fname text, lname text, address1 text, address2 text,
	mobile1 text, mobile2 text, phone text, emailid text, secureqid bigint, answer text, style text,
	registerdate timestamp, OUT status int) LANGUAGE sql AS $$
	WITH created AS (
		INSERT INTO tbl_users (user_name, user_pwd, first_name, last_name, address_1, address_2, mobile_1, mobile_2,
			phone_no, email_id, question_id, secure_answer, user_style, register_date)
		VALUES (username, pwd, fname, lname, address1, address2, mobile1, mobile2, phone, emailid, secureqid, answer,
			style, registerdate)
		ON CONFLICT (user_name) DO NOTHING
		RETURNING 1)
	SELECT coalesce((SELECT 1 FROM created), -1)
$$;

-- Log in an active user: the user's id and style, or NULL when name and password match no active user.
CREATE FUNCTION "spUserManagement;2"(username text, pwd text, OUT userid bigint, OUT style text) LANGUAGE sql AS $$
	SELECT user_id, user_style FROM tbl_users
	WHERE user_name = username AND user_pwd = pwd AND account_status = 'ACT'
$$;

-- The security questions offered at registration.
CREATE FUNCTION "spUserManagement;4"() RETURNS TABLE (id bigint, questiontext text) LANGUAGE sql AS $$
	SELECT question_id, question_text FROM tbl_questions ORDER BY question_id
$$;
