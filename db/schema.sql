-- The database of the web calendar site, for PostgreSQL: its tables, seed rows, and one function per
-- stored procedure that the DAL calls, named exactly as the DAL names it. The SQL Server stand-in
-- (stubs/SqlServerStandIn) calls each function with the DAL's input parameters by name (lower-cased,
-- without @); output parameters are the result columns of the same names; other calls return rows.
-- Table columns are named apart from the parameters (user_id, not userid), so that a bare name in a
-- function's body is always its parameter.
-- Codes: account status 'ACT' active, 'BLK' blocked, 'DEL' deleted; event type 'E' event,
-- 'A' appointment, 'T' task; share status 'S' shared with every user, anything else private; reminder
-- mode 'N' or '' none, anything else asks for a reminder; invitation status 'P' pending, else as answered;
-- invitation type 'G' to a group, 'E' to an event, anything else a reply.
-- Passwords are kept as salted bcrypt hashes (pgcrypto's crypt), never in clear.

CREATE EXTENSION IF NOT EXISTS pgcrypto;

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
		VALUES (username, crypt(pwd, gen_salt('bf', 10)), fname, lname, address1, address2, mobile1, mobile2, phone, emailid, secureqid, answer,
			style, registerdate)
		ON CONFLICT (user_name) DO NOTHING
		RETURNING 1)
	SELECT coalesce((SELECT 1 FROM created), -1)
$$;

-- Log in an active user: the user's id and style, or NULL when name and password match no active user.
CREATE FUNCTION "spUserManagement;2"(username text, pwd text, OUT userid bigint, OUT style text) LANGUAGE sql AS $$
	SELECT user_id, user_style FROM tbl_users
	WHERE user_name = username AND user_pwd = crypt(pwd, user_pwd) AND account_status = 'ACT'
$$;

-- The security questions offered at registration.
CREATE FUNCTION "spUserManagement;4"() RETURNS TABLE (question_id bigint, question_text text) LANGUAGE sql AS $$
	SELECT question_id, question_text FROM tbl_questions ORDER BY question_id
$$;

-- Forgotten password: the user whose e-mail and security answer match, with a new random password that
-- replaces the old one (which is kept only as a hash).
CREATE FUNCTION "spUserManagement;5"(emailid text, answer text)
	RETURNS TABLE (user_id bigint, first_name text, last_name text, user_name text, user_pwd text) LANGUAGE sql AS $$
	WITH fresh AS (SELECT encode(gen_random_bytes(6), 'hex') AS pwd)
	UPDATE tbl_users SET user_pwd = crypt(fresh.pwd, gen_salt('bf', 10)) FROM fresh
	WHERE email_id = emailid AND secure_answer = answer
	RETURNING user_id, first_name, last_name, user_name, fresh.pwd
$$;

-- Forgotten password: the security question of the user with this e-mail.
CREATE FUNCTION "spUserManagement;6"(emailid text) RETURNS TABLE (question_text text) LANGUAGE sql AS $$
	SELECT q.question_text FROM tbl_users u JOIN tbl_questions q ON q.question_id = u.question_id
	WHERE u.email_id = emailid
$$;

-- Update a user's profile: Status 1 when updated, -1 when there is no such user.
CREATE FUNCTION "spUserManagement;7"(userid bigint, fname text, lname text, address1 text, address2 text,
	mobile1 text, mobile2 text, phone text, emailid text, secureqid bigint, answer text, style text,
	OUT status int) LANGUAGE sql AS $$
	WITH updated AS (
		UPDATE tbl_users SET first_name = fname, last_name = lname, address_1 = address1, address_2 = address2,
			mobile_1 = mobile1, mobile_2 = mobile2, phone_no = phone, email_id = emailid, question_id = secureqid,
			secure_answer = answer, user_style = style
		WHERE user_id = userid
		RETURNING 1)
	SELECT coalesce((SELECT 1 FROM updated), -1)
$$;

-- Change a password: the old one must match, or be '' as the administrator sends it. Status 1 when
-- changed, -1 when not.
CREATE FUNCTION "spUserManagement;8"(userid bigint, oldpassword text, newpassword text, OUT status int)
	LANGUAGE sql AS $$
	WITH updated AS (
		UPDATE tbl_users SET user_pwd = crypt(newpassword, gen_salt('bf', 10))
		WHERE user_id = userid AND (oldpassword = '' OR user_pwd = crypt(oldpassword, user_pwd))
		RETURNING 1)
	SELECT coalesce((SELECT 1 FROM updated), -1)
$$;

-- A user's details; second address, mobiles, phone and style may be NULL.
CREATE FUNCTION "spUserManagement;9"(userid bigint)
	RETURNS TABLE (user_name text, first_name text, last_name text, address_1 text, address_2 text, email_id text,
		mobile_1 text, mobile_2 text, phone_no text, question_id bigint, secure_answer text, user_style text,
		account_status text) LANGUAGE sql AS $$
	SELECT user_name, first_name, last_name, address_1, address_2, email_id, mobile_1, mobile_2, phone_no,
		question_id, secure_answer, user_style, account_status
	FROM tbl_users WHERE user_id = userid
$$;

-- Log in an active administrator: the id and style, or NULL when no administrator matches.
CREATE FUNCTION "spUserManagement;10"(username text, pwd text, OUT userid bigint, OUT style text) LANGUAGE sql AS $$
	SELECT user_id, user_style FROM tbl_users
	WHERE user_name = username AND user_pwd = crypt(pwd, user_pwd) AND account_status = 'ACT' AND is_admin
$$;

-- The users listed for the administrator (all but the administrator himself), with their calendar counts.
CREATE FUNCTION "spUserManagement;11"(userid bigint)
	RETURNS TABLE (user_id bigint, first_name text, last_name text, calendar_count int, account_status text,
		register_date timestamp, user_name text) LANGUAGE sql AS $$
	SELECT u.user_id, u.first_name, u.last_name,
		(SELECT count(*)::int FROM tbl_calendars c WHERE c.user_id = u.user_id), u.account_status,
		u.register_date, u.user_name
	FROM tbl_users u WHERE u.user_id <> userid ORDER BY u.user_id
$$;

-- Set a user's account status ('ACT', 'BLK' or 'DEL'); only 'ACT' may log in.
CREATE FUNCTION "spUserManagement;12"(userid bigint, accountstatus text) RETURNS void LANGUAGE sql AS $$
	UPDATE tbl_users SET account_status = accountstatus WHERE user_id = userid
$$;

-- Read a site setting: its value and Status 1, or NULL and Status -1 when there is none.
CREATE FUNCTION "spLookupmanagement;3"(lookupname text, OUT lookupvalue text, OUT status int) LANGUAGE sql AS $$
	SELECT (SELECT lookup_value FROM tbl_lookup WHERE lookup_name = lookupname),
		CASE WHEN EXISTS (SELECT 1 FROM tbl_lookup WHERE lookup_name = lookupname) THEN 1 ELSE -1 END
$$;

-- Write a site setting, adding it when missing: Status 1.
CREATE FUNCTION "spLookupmanagement;2"(lookupname text, lookupvalue text, OUT status int) LANGUAGE sql AS $$
	INSERT INTO tbl_lookup (lookup_name, lookup_value) VALUES (lookupname, lookupvalue)
	ON CONFLICT (lookup_name) DO UPDATE SET lookup_value = excluded.lookup_value
	RETURNING 1
$$;

-- Calendars and picture schemes (CalendarViews)

-- Create a calendar for a user; group 0 means none.
CREATE FUNCTION "spCalendarManagement;1"(userid bigint, calendarname text, createddate timestamp, description text,
	groupid bigint, schemeid bigint) RETURNS void LANGUAGE sql AS $$
	INSERT INTO tbl_calendars (user_id, calendar_name, created_date, calendar_description, group_id, scheme_id)
	VALUES (userid, calendarname, createddate, description, nullif(groupid, 0), schemeid)
$$;

-- The user's calendars, each with its counts of events ('E'), appointments ('A'), tasks ('T') and holidays.
CREATE FUNCTION "spCalendarManagement;3"(userid bigint)
	RETURNS TABLE (calendar_id bigint, calendar_name text, created_date timestamp, calendar_description text,
		event_count int, app_count int, task_count int, holiday_count int) LANGUAGE sql AS $$
	SELECT c.calendar_id, c.calendar_name, c.created_date, c.calendar_description,
		(SELECT count(*)::int FROM tbl_events e WHERE e.calendar_id = c.calendar_id AND e.event_type = 'E'),
		(SELECT count(*)::int FROM tbl_events e WHERE e.calendar_id = c.calendar_id AND e.event_type = 'A'),
		(SELECT count(*)::int FROM tbl_events e WHERE e.calendar_id = c.calendar_id AND e.event_type = 'T'),
		(SELECT count(*)::int FROM tbl_holidays h WHERE h.calendar_id = c.calendar_id)
	FROM tbl_calendars c WHERE c.user_id = userid ORDER BY c.calendar_id
$$;

-- One calendar of the user; group 0 when it has none.
CREATE FUNCTION "spCalendarManagement;4"(userid bigint, calendarid bigint)
	RETURNS TABLE (calendar_id bigint, calendar_name text, created_date timestamp, calendar_description text,
		group_id bigint, scheme_id int) LANGUAGE sql AS $$
	SELECT calendar_id, calendar_name, created_date, calendar_description, coalesce(group_id, 0), scheme_id
	FROM tbl_calendars WHERE calendar_id = calendarid AND user_id = userid
$$;

-- Update the user's own calendar.
CREATE FUNCTION "spCalendarManagement;5"(userid bigint, calendarid bigint, calendarname text, description text,
	groupid bigint, schemeid int) RETURNS void LANGUAGE sql AS $$
	UPDATE tbl_calendars SET calendar_name = calendarname, calendar_description = description,
		group_id = nullif(groupid, 0), scheme_id = schemeid
	WHERE calendar_id = calendarid AND user_id = userid
$$;

-- Delete the user's own calendar alone; it fails while events or holidays remain in it.
CREATE FUNCTION "spCalendarManagement;6"(userid bigint, calendarid bigint) RETURNS void LANGUAGE sql AS $$
	DELETE FROM tbl_calendars WHERE calendar_id = calendarid AND user_id = userid
$$;

-- Erase the user's own calendar with its events, their comments, and its holidays.
CREATE FUNCTION "spCalendarManagement;7"(userid bigint, calendarid bigint) RETURNS void LANGUAGE sql AS $$
	DELETE FROM tbl_comments WHERE event_id IN (SELECT e.event_id FROM tbl_events e
		JOIN tbl_calendars c ON c.calendar_id = e.calendar_id WHERE c.calendar_id = calendarid AND c.user_id = userid);
	DELETE FROM tbl_events WHERE calendar_id IN (SELECT calendar_id FROM tbl_calendars
		WHERE calendar_id = calendarid AND user_id = userid);
	DELETE FROM tbl_holidays WHERE calendar_id IN (SELECT calendar_id FROM tbl_calendars
		WHERE calendar_id = calendarid AND user_id = userid);
	DELETE FROM tbl_calendars WHERE calendar_id = calendarid AND user_id = userid;
$$;

-- The picture scheme name of the user's calendar.
CREATE FUNCTION "spCalendarManagement;8"(userid bigint, calendarid bigint, OUT schemename text) LANGUAGE sql AS $$
	SELECT s.scheme_name FROM tbl_calendars c JOIN tbl_schemes s ON s.scheme_id = c.scheme_id
	WHERE c.calendar_id = calendarid AND c.user_id = userid
$$;

-- All picture schemes.
CREATE FUNCTION "spCalendarManagement;9"() RETURNS TABLE (scheme_id int, scheme_name text) LANGUAGE sql AS $$
	SELECT scheme_id, scheme_name FROM tbl_schemes ORDER BY scheme_id
$$;

-- All calendars of all users, with group name ('' when none) and owner.
CREATE FUNCTION "spCalendarManagement;10"()
	RETURNS TABLE (calendar_id bigint, calendar_name text, created_date timestamp, calendar_description text,
		group_name text, user_id bigint, user_name text) LANGUAGE sql AS $$
	SELECT c.calendar_id, c.calendar_name, c.created_date, c.calendar_description, coalesce(g.group_name, ''),
		u.user_id, u.user_name
	FROM tbl_calendars c JOIN tbl_users u ON u.user_id = c.user_id LEFT JOIN tbl_groups g ON g.group_id = c.group_id
	ORDER BY c.calendar_id
$$;

-- Events, categories, comments, search, reminders

-- The number of comments on an event.
CREATE FUNCTION comment_count(eventid bigint) RETURNS int LANGUAGE sql AS $$
	SELECT count(*)::int FROM tbl_comments WHERE event_id = eventid
$$;

-- Whether an event starting at startdate is chosen by mode, relative to currdate: 'TODAY' that day,
-- 'WEEK' the seven days from that day, 'MONTH' that month; any other mode chooses all.
CREATE FUNCTION in_mode(startdate timestamp, mode text, currdate timestamp) RETURNS boolean LANGUAGE sql AS $$
	SELECT CASE upper(mode)
		WHEN 'TODAY' THEN startdate >= date_trunc('day', currdate) AND startdate < date_trunc('day', currdate) + interval '1 day'
		WHEN 'WEEK' THEN startdate >= date_trunc('day', currdate) AND startdate < date_trunc('day', currdate) + interval '7 days'
		WHEN 'MONTH' THEN startdate >= date_trunc('month', currdate) AND startdate < date_trunc('month', currdate) + interval '1 month'
		ELSE true END
$$;

-- Whether the user may see the event: the user's own, or one shared ('S').
CREATE FUNCTION may_see(eventid bigint, userid bigint) RETURNS boolean LANGUAGE sql AS $$
	SELECT EXISTS (SELECT 1 FROM tbl_events WHERE event_id = eventid AND (user_id = userid OR share_status = 'S'))
$$;

-- The events of the user's calendar that overlap the days from firstdate to lastdate.
CREATE FUNCTION "spCalendarViews;3"(userid bigint, calendarid bigint, firstdate timestamp, lastdate timestamp)
	RETURNS TABLE (event_id bigint, event_title text, event_type text, start_date timestamp, end_date timestamp,
		recurring_mode text) LANGUAGE sql AS $$
	SELECT event_id, event_title, event_type, start_date, end_date, recurring_mode FROM tbl_events
	WHERE user_id = userid AND calendar_id = calendarid
		AND start_date < lastdate + interval '1 day' AND end_date >= firstdate
	ORDER BY start_date, event_id
$$;

-- Add an event to the user's own calendar (also each imported one).
CREATE FUNCTION "spEventManagement;1"(userid bigint, calendarid bigint, startdate timestamp, enddate timestamp,
	eventtitle text, eventtype text, eventdescription text, eventstatus text, sharestatus text, location text,
	remindermode text, recurringmode text, categoryid bigint) RETURNS void LANGUAGE sql AS $$
	INSERT INTO tbl_events (user_id, calendar_id, start_date, end_date, event_title, event_type, event_description,
		event_status, share_status, event_location, reminder_mode, recurring_mode, category_id)
	SELECT userid, calendar_id, startdate, enddate, eventtitle, eventtype, eventdescription, eventstatus, sharestatus,
		location, remindermode, recurringmode, categoryid
	FROM tbl_calendars WHERE calendar_id = calendarid AND user_id = userid
$$;

-- One event of the user's calendar.
CREATE FUNCTION "spEventManagement;2"(userid bigint, calendarid bigint, eventid bigint)
	RETURNS TABLE (start_date timestamp, end_date timestamp, event_title text, event_type text, event_description text,
		event_status text, share_status text, event_location text, reminder_mode text, recurring_mode text,
		category_id bigint) LANGUAGE sql AS $$
	SELECT start_date, end_date, event_title, event_type, event_description, event_status, share_status,
		event_location, reminder_mode, recurring_mode, category_id
	FROM tbl_events WHERE event_id = eventid AND calendar_id = calendarid AND user_id = userid
$$;

-- Update an event of the user's calendar.
CREATE FUNCTION "spEventManagement;3"(userid bigint, calendarid bigint, eventid bigint, startdate timestamp,
	enddate timestamp, eventtitle text, eventtype text, eventdescription text, eventstatus text, sharestatus text,
	location text, remindermode text, recurringmode text, categoryid bigint) RETURNS void LANGUAGE sql AS $$
	UPDATE tbl_events SET start_date = startdate, end_date = enddate, event_title = eventtitle, event_type = eventtype,
		event_description = eventdescription, event_status = eventstatus, share_status = sharestatus,
		event_location = location, reminder_mode = remindermode, recurring_mode = recurringmode,
		category_id = categoryid
	WHERE event_id = eventid AND calendar_id = calendarid AND user_id = userid
$$;

-- Delete an event of the user's calendar, with its comments.
CREATE FUNCTION "spEventManagement;4"(userid bigint, calendarid bigint, eventid bigint) RETURNS void LANGUAGE sql AS $$
	DELETE FROM tbl_comments WHERE event_id IN (SELECT event_id FROM tbl_events
		WHERE event_id = eventid AND calendar_id = calendarid AND user_id = userid);
	DELETE FROM tbl_events WHERE event_id = eventid AND calendar_id = calendarid AND user_id = userid;
$$;

-- The events of the user's calendar.
CREATE FUNCTION "spEventManagement;6"(userid bigint, calendarid bigint)
	RETURNS TABLE (event_id bigint, event_title text, calendar_id bigint, start_date timestamp, event_location text,
		event_type text, event_status text, share_status text, comment_count int) LANGUAGE sql AS $$
	SELECT event_id, event_title, calendar_id, start_date, event_location, event_type, event_status, share_status,
		comment_count(event_id)
	FROM tbl_events WHERE calendar_id = calendarid AND user_id = userid
	ORDER BY start_date, event_id
$$;

-- All users' events chosen by mode (see in_mode).
CREATE FUNCTION "spEventManagement;8"(mode text, currdate timestamp)
	RETURNS TABLE (event_id bigint, event_title text, calendar_id bigint, calendar_name text, start_date timestamp,
		event_location text, event_type text, event_status text, share_status text, comment_count int)
	LANGUAGE sql AS $$
	SELECT e.event_id, e.event_title, e.calendar_id, c.calendar_name, e.start_date, e.event_location, e.event_type,
		e.event_status, e.share_status, comment_count(e.event_id)
	FROM tbl_events e JOIN tbl_calendars c ON c.calendar_id = e.calendar_id
	WHERE in_mode(e.start_date, mode, currdate)
	ORDER BY e.start_date, e.event_id
$$;

-- Any event, for the administrator.
CREATE FUNCTION "spEventManagement;9"(eventid bigint)
	RETURNS TABLE (start_date timestamp, end_date timestamp, event_title text, event_type text, event_description text,
		event_status text, share_status text, comment_count int, event_location text, reminder_mode text,
		recurring_mode text, category_id bigint, calendar_id bigint) LANGUAGE sql AS $$
	SELECT start_date, end_date, event_title, event_type, event_description, event_status, share_status,
		comment_count(event_id), event_location, reminder_mode, recurring_mode, category_id, calendar_id
	FROM tbl_events WHERE event_id = eventid
$$;

-- The user's events chosen by mode (see in_mode).
CREATE FUNCTION "spEventManagement;5"(userid bigint, mode text, currdate timestamp)
	RETURNS TABLE (event_id bigint, event_title text, calendar_id bigint, calendar_name text, start_date timestamp,
		event_location text, event_type text, event_status text, share_status text, comment_count int)
	LANGUAGE sql AS $$
	SELECT * FROM "spEventManagement;8"(mode, currdate)
	WHERE event_id IN (SELECT event_id FROM tbl_events WHERE user_id = userid)
$$;

-- An event as the user may view it (see may_see).
CREATE FUNCTION "spEventManagement;7"(userid bigint, eventid bigint)
	RETURNS TABLE (start_date timestamp, end_date timestamp, event_title text, event_type text, event_description text,
		event_status text, share_status text, comment_count int, event_location text, reminder_mode text,
		recurring_mode text, category_id bigint, calendar_id bigint) LANGUAGE sql AS $$
	SELECT * FROM "spEventManagement;9"(eventid) WHERE may_see(eventid, userid)
$$;

-- The events of the user's calendar that start from firstdate and before lastdate, to export.
CREATE FUNCTION "spEventManagement;10"(userid bigint, calendarid bigint, firstdate timestamp, lastdate timestamp)
	RETURNS TABLE (event_title text, start_date timestamp, end_date timestamp, event_type text, event_description text,
		event_location text, reminder_mode text, recurring_mode text) LANGUAGE sql AS $$
	SELECT event_title, start_date, end_date, event_type, event_description, event_location, reminder_mode,
		recurring_mode
	FROM tbl_events WHERE calendar_id = calendarid AND user_id = userid
		AND start_date >= firstdate AND start_date < lastdate
	ORDER BY start_date, event_id
$$;

-- All events of the user's calendar, to export.
CREATE FUNCTION "spExportCalendandarEvents"(userid bigint, calendarid bigint)
	RETURNS TABLE (event_id bigint, event_title text, start_date timestamp, end_date timestamp, event_type text,
		event_description text, event_status text, share_status text, event_location text, reminder_mode text,
		recurring_mode text, category_id bigint) LANGUAGE sql AS $$
	SELECT event_id, event_title, start_date, end_date, event_type, event_description, event_status, share_status,
		event_location, reminder_mode, recurring_mode, category_id
	FROM tbl_events WHERE calendar_id = calendarid AND user_id = userid
	ORDER BY start_date, event_id
$$;

-- The categories offered to a user: all of them.
CREATE FUNCTION "spCategoryManagement;1"(userid bigint) RETURNS TABLE (category_id bigint, category_name text)
	LANGUAGE sql AS $$
	SELECT category_id, category_name FROM tbl_categories ORDER BY category_name
$$;

-- All categories.
CREATE FUNCTION "spCategoryManagement;2"() RETURNS TABLE (category_id bigint, category_name text) LANGUAGE sql AS $$
	SELECT category_id, category_name FROM tbl_categories ORDER BY category_name
$$;

-- Rename a category.
CREATE FUNCTION "spCategoryManagement;3"(categoryid bigint, categoryname text) RETURNS void LANGUAGE sql AS $$
	UPDATE tbl_categories SET category_name = categoryname WHERE category_id = categoryid
$$;

-- Delete a category; its events are left with none (0).
CREATE FUNCTION "spCategoryManagement;4"(categoryid bigint) RETURNS void LANGUAGE sql AS $$
	UPDATE tbl_events SET category_id = 0 WHERE category_id = categoryid;
	DELETE FROM tbl_categories WHERE category_id = categoryid;
$$;

-- One category.
CREATE FUNCTION "spCategoryManagement;5"(categoryid bigint) RETURNS TABLE (category_id bigint, category_name text)
	LANGUAGE sql AS $$
	SELECT category_id, category_name FROM tbl_categories WHERE category_id = categoryid
$$;

-- Create a category: its new id.
CREATE FUNCTION "spCategoryManagement;6"(categoryname text, OUT categoryid bigint) LANGUAGE sql AS $$
	INSERT INTO tbl_categories (category_name) VALUES (categoryname) RETURNING category_id
$$;

-- Add a comment to an event that the user may see (see may_see).
CREATE FUNCTION "CommentManagement;2"(eventid bigint, userid bigint, comment text, commentdate timestamp)
	RETURNS void LANGUAGE sql AS $$
	INSERT INTO tbl_comments (event_id, user_id, comment_text, post_date)
	SELECT eventid, userid, comment, commentdate WHERE may_see(eventid, userid)
$$;

-- All comments on an event, for the administrator.
CREATE FUNCTION "CommentManagement;3"(eventid bigint)
	RETURNS TABLE (comment_id bigint, event_id bigint, user_id bigint, full_name text, comment_text text,
		post_date timestamp) LANGUAGE sql AS $$
	SELECT m.comment_id, m.event_id, m.user_id, u.first_name || ' ' || u.last_name, m.comment_text, m.post_date
	FROM tbl_comments m JOIN tbl_users u ON u.user_id = m.user_id
	WHERE m.event_id = eventid
	ORDER BY m.post_date, m.comment_id
$$;

-- The comments on an event that the user may see (see may_see).
CREATE FUNCTION "CommentManagement;1"(eventid bigint, userid bigint)
	RETURNS TABLE (comment_id bigint, event_id bigint, user_id bigint, full_name text, comment_text text,
		post_date timestamp) LANGUAGE sql AS $$
	SELECT * FROM "CommentManagement;3"(eventid) WHERE may_see(eventid, userid)
$$;

-- The events whose owner's name, calendar name, title and location contain the text filters, in any
-- case (an
-- empty filter matches all) and whose category is categoryid (0 matches all), with the owner's id.
CREATE FUNCTION search_events(username text, calendarname text, eventtitle text, location text, categoryid bigint)
	RETURNS TABLE (owner_id bigint, user_name text, calendar_name text, event_id bigint, event_title text,
		start_date timestamp, event_type text, event_location text, event_status text, share_status text,
		comment_count int) LANGUAGE sql AS $$
	SELECT e.user_id, u.user_name, c.calendar_name, e.event_id, e.event_title, e.start_date, e.event_type,
		e.event_location, e.event_status, e.share_status, comment_count(e.event_id)
	FROM tbl_events e JOIN tbl_users u ON u.user_id = e.user_id JOIN tbl_calendars c ON c.calendar_id = e.calendar_id
	WHERE strpos(lower(u.user_name), lower(coalesce(username, ''))) > 0
		AND strpos(lower(c.calendar_name), lower(coalesce(calendarname, ''))) > 0
		AND strpos(lower(e.event_title), lower(coalesce(eventtitle, ''))) > 0
		AND strpos(lower(e.event_location), lower(coalesce(location, ''))) > 0
		AND (coalesce(categoryid, 0) = 0 OR e.category_id = categoryid)
	ORDER BY e.start_date, e.event_id
$$;

-- Search the events that the user may see (the user's own, or shared), by the filters of search_events.
CREATE FUNCTION "spSearchManagment;1"(userid bigint, username text, calendarname text, eventtitle text,
	location text, categoryid bigint)
	RETURNS TABLE (user_name text, calendar_name text, event_id bigint, event_title text, start_date timestamp,
		event_type text, event_location text, event_status text, share_status text, comment_count int)
	LANGUAGE sql AS $$
	SELECT user_name, calendar_name, event_id, event_title, start_date, event_type, event_location, event_status,
		share_status, comment_count
	FROM search_events(username, calendarname, eventtitle, location, categoryid)
	WHERE owner_id = userid OR share_status = 'S'
$$;

-- Search all events, for the administrator, by the filters of search_events.
CREATE FUNCTION "spSearchManagment;2"(username text, calendarname text, eventtitle text, location text,
	categoryid bigint)
	RETURNS TABLE (user_name text, calendar_name text, event_id bigint, event_title text, start_date timestamp,
		event_type text, event_location text, event_status text, share_status text, comment_count int)
	LANGUAGE sql AS $$
	SELECT user_name, calendar_name, event_id, event_title, start_date, event_type, event_location, event_status,
		share_status, comment_count
	FROM search_events(username, calendarname, eventtitle, location, categoryid)
$$;

-- Reminders due: events with a reminder that start from firstdate and before lastdate, not yet sent.
CREATE FUNCTION reminders_due(firstdate timestamp, lastdate timestamp)
	RETURNS TABLE (user_id bigint, user_name text, mobile_1 text, calendar_name text, event_id bigint,
		event_title text, event_type text, start_date timestamp, end_date timestamp, reminder_mode text,
		event_description text, email_id text, event_location text, recurring_mode text) LANGUAGE sql AS $$
	SELECT u.user_id, u.user_name, coalesce(u.mobile_1, ''), c.calendar_name, e.event_id, e.event_title,
		e.event_type, e.start_date, e.end_date, e.reminder_mode, e.event_description, u.email_id, e.event_location,
		e.recurring_mode
	FROM tbl_events e JOIN tbl_users u ON u.user_id = e.user_id JOIN tbl_calendars c ON c.calendar_id = e.calendar_id
	WHERE e.reminder_mode NOT IN ('', 'N') AND e.reminder_sent IS NULL
		AND e.start_date >= firstdate AND e.start_date < lastdate
	ORDER BY e.start_date, e.event_id
$$;

-- The reminders due in a period (see reminders_due), for all users.
CREATE FUNCTION "spReminderManagement;5"(firstdate timestamp, lastdate timestamp)
	RETURNS TABLE (user_name text, mobile_1 text, calendar_name text, event_id bigint, event_title text,
		event_type text, start_date timestamp, end_date timestamp, reminder_mode text, event_description text,
		email_id text, event_location text, recurring_mode text) LANGUAGE sql AS $$
	SELECT user_name, mobile_1, calendar_name, event_id, event_title, event_type, start_date, end_date,
		reminder_mode, event_description, email_id, event_location, recurring_mode
	FROM reminders_due(firstdate, lastdate)
$$;

-- The reminders due in a period (see reminders_due), for one user.
CREATE FUNCTION "spReminderManagement;6"(userid bigint, firstdate timestamp, lastdate timestamp)
	RETURNS TABLE (user_name text, mobile_1 text, calendar_name text, event_id bigint, event_title text,
		event_type text, start_date timestamp, end_date timestamp, reminder_mode text, event_description text,
		email_id text, event_location text, recurring_mode text) LANGUAGE sql AS $$
	SELECT user_name, mobile_1, calendar_name, event_id, event_title, event_type, start_date, end_date,
		reminder_mode, event_description, email_id, event_location, recurring_mode
	FROM reminders_due(firstdate, lastdate) WHERE user_id = userid
$$;

-- Mark an event's reminder sent, so that it is no longer due.
CREATE FUNCTION "spReminderManagement;4"(eventid bigint, senddate timestamp) RETURNS void LANGUAGE sql AS $$
	UPDATE tbl_events SET reminder_sent = senddate WHERE event_id = eventid
$$;

-- Groups, members, invitations, tags, holidays

-- Create a group owned by the user: Status 0, or -2 when the user already has a group of that name.
CREATE FUNCTION "spGroupManagment;1"(userid bigint, groupname text, createddate timestamp, description text,
	OUT status int) LANGUAGE sql AS $$
	WITH created AS (
		INSERT INTO tbl_groups (owner_id, group_name, created_date, group_description)
		SELECT userid, groupname, createddate, description
		WHERE NOT EXISTS (SELECT 1 FROM tbl_groups WHERE owner_id = userid AND group_name = groupname AND NOT is_deleted)
		RETURNING 1)
	SELECT coalesce((SELECT 0 FROM created), -2)
$$;

-- Update the owner's group.
CREATE FUNCTION "spGroupManagment;2"(userid bigint, groupid bigint, groupname text, description text)
	RETURNS void LANGUAGE sql AS $$
	UPDATE tbl_groups SET group_name = groupname, group_description = description
	WHERE group_id = groupid AND owner_id = userid AND NOT is_deleted
$$;

-- Mark the owner's group deleted.
CREATE FUNCTION "spGroupManagment;3"(userid bigint, groupid bigint) RETURNS void LANGUAGE sql AS $$
	UPDATE tbl_groups SET is_deleted = true WHERE group_id = groupid AND owner_id = userid AND NOT is_deleted
$$;

-- The number of members of a group, accepted or not.
CREATE FUNCTION member_count(groupid bigint) RETURNS int LANGUAGE sql AS $$
	SELECT count(*)::int FROM tbl_group_members WHERE group_id = groupid
$$;

-- The groups that the user owns, with their member counts.
CREATE FUNCTION "spGroupManagment;4"(userid bigint)
	RETURNS TABLE (group_id bigint, member_count int, group_name text, created_date timestamp) LANGUAGE sql AS $$
	SELECT group_id, member_count(group_id), group_name, created_date FROM tbl_groups
	WHERE owner_id = userid AND NOT is_deleted ORDER BY group_id
$$;

-- One group that the user owns.
CREATE FUNCTION "spGroupManagment;5"(userid bigint, groupid bigint)
	RETURNS TABLE (group_id bigint, member_count int, group_name text, created_date timestamp,
		group_description text) LANGUAGE sql AS $$
	SELECT group_id, member_count(group_id), group_name, created_date, group_description FROM tbl_groups
	WHERE group_id = groupid AND owner_id = userid AND NOT is_deleted
$$;

-- The members of the owner's group, with whether each has accepted.
CREATE FUNCTION "spGroupManagment;6"(userid bigint, groupid bigint)
	RETURNS TABLE (user_id bigint, user_name text, is_valid boolean) LANGUAGE sql AS $$
	SELECT u.user_id, u.user_name, m.is_valid
	FROM tbl_group_members m JOIN tbl_groups g ON g.group_id = m.group_id JOIN tbl_users u ON u.user_id = m.member_id
	WHERE m.group_id = groupid AND g.owner_id = userid ORDER BY u.user_name
$$;

-- The active users who may be added to the group: not its owner, not already members.
CREATE FUNCTION "spGroupManagment;7"(userid bigint, groupid bigint)
	RETURNS TABLE (user_id bigint, user_name text) LANGUAGE sql AS $$
	SELECT u.user_id, u.user_name FROM tbl_users u
	WHERE u.account_status = 'ACT' AND u.user_id <> userid
		AND NOT EXISTS (SELECT 1 FROM tbl_group_members m WHERE m.group_id = groupid AND m.member_id = u.user_id)
	ORDER BY u.user_name
$$;

-- Add a member to the owner's group (not yet accepted).
CREATE FUNCTION "spGroupManagment;8"(userid bigint, groupid bigint, memberid bigint) RETURNS void LANGUAGE sql AS $$
	INSERT INTO tbl_group_members (group_id, member_id)
	SELECT group_id, memberid FROM tbl_groups WHERE group_id = groupid AND owner_id = userid AND NOT is_deleted
	ON CONFLICT (group_id, member_id) DO NOTHING
$$;

-- The members of the owner's group left to invite: not accepted, with no invitation pending.
CREATE FUNCTION "spGroupManagment;9"(userid bigint, groupid bigint) RETURNS TABLE (member_id bigint)
	LANGUAGE sql AS $$
	SELECT m.member_id FROM tbl_group_members m JOIN tbl_groups g ON g.group_id = m.group_id
	WHERE m.group_id = groupid AND g.owner_id = userid AND NOT m.is_valid
		AND NOT EXISTS (SELECT 1 FROM tbl_invitations i WHERE i.invitation_type = 'G' AND i.ref_id = groupid
			AND i.reciever_id = m.member_id AND i.invitation_status = 'P')
	ORDER BY m.member_id
$$;

-- Send one invitation to join the owner's group.
CREATE FUNCTION "spGroupManagment;10"(userid bigint, groupid bigint, recieverid bigint, senddate timestamp)
	RETURNS void LANGUAGE sql AS $$
	INSERT INTO tbl_invitations (invitation_title, sender_id, reciever_id, sent_date, invitation_status, ref_id,
		invitation_type, invitation_description)
	SELECT 'Invitation to join ' || group_name, userid, recieverid, senddate, 'P', group_id, 'G', group_description
	FROM tbl_groups WHERE group_id = groupid AND owner_id = userid AND NOT is_deleted
$$;

-- Remove a member from the owner's group.
CREATE FUNCTION "spGroupManagment;11"(ownerid bigint, groupid bigint, memberid bigint) RETURNS void LANGUAGE sql AS $$
	DELETE FROM tbl_group_members m USING tbl_groups g
	WHERE m.group_id = groupid AND m.member_id = memberid AND g.group_id = m.group_id AND g.owner_id = ownerid
$$;

-- The contact details of the accepted members of the owner's group ('' where not given).
CREATE FUNCTION "spGroupManagment;12"(userid bigint, groupid bigint)
	RETURNS TABLE (user_id bigint, first_name text, last_name text, mobile_1 text, mobile_2 text, phone_no text,
		email_id text) LANGUAGE sql AS $$
	SELECT u.user_id, u.first_name, u.last_name, coalesce(u.mobile_1, ''), coalesce(u.mobile_2, ''),
		coalesce(u.phone_no, ''), u.email_id
	FROM tbl_group_members m JOIN tbl_groups g ON g.group_id = m.group_id JOIN tbl_users u ON u.user_id = m.member_id
	WHERE m.group_id = groupid AND g.owner_id = userid AND m.is_valid ORDER BY u.user_id
$$;

-- Search the active users who may be added to the group, by parts of user name, first and last name.
CREATE FUNCTION "spSearchManagment;3"(userid bigint, groupid bigint, username text, firstname text, lastname text)
	RETURNS TABLE (user_id bigint, user_name text, first_name text, last_name text) LANGUAGE sql AS $$
	SELECT u.user_id, u.user_name, u.first_name, u.last_name FROM tbl_users u
	WHERE u.account_status = 'ACT' AND u.user_id <> userid
		AND NOT EXISTS (SELECT 1 FROM tbl_group_members m WHERE m.group_id = groupid AND m.member_id = u.user_id)
		AND strpos(lower(u.user_name), lower(coalesce(username, ''))) > 0
		AND strpos(lower(u.first_name), lower(coalesce(firstname, ''))) > 0
		AND strpos(lower(u.last_name), lower(coalesce(lastname, ''))) > 0
	ORDER BY u.user_name
$$;

-- The invitations that the user received, newest first, with the sender's user name.
CREATE FUNCTION "spInvitationManagment;1"(userid bigint)
	RETURNS TABLE (invitation_id bigint, invitation_title text, sender_id bigint, sender_name text,
		sent_date timestamp, invitation_status text, ref_id bigint) LANGUAGE sql AS $$
	SELECT i.invitation_id, i.invitation_title, i.sender_id, u.user_name, i.sent_date, i.invitation_status, i.ref_id
	FROM tbl_invitations i JOIN tbl_users u ON u.user_id = i.sender_id
	WHERE i.reciever_id = userid ORDER BY i.sent_date DESC, i.invitation_id DESC
$$;

-- One invitation that the user received, with its type and description.
CREATE FUNCTION "spInvitationManagment;2"(invitationid bigint, userid bigint)
	RETURNS TABLE (invitation_id bigint, invitation_title text, sender_id bigint, sender_name text,
		sent_date timestamp, invitation_status text, ref_id bigint, invitation_type text,
		invitation_description text) LANGUAGE sql AS $$
	SELECT i.invitation_id, i.invitation_title, i.sender_id, u.user_name, i.sent_date, i.invitation_status, i.ref_id,
		i.invitation_type, i.invitation_description
	FROM tbl_invitations i JOIN tbl_users u ON u.user_id = i.sender_id
	WHERE i.invitation_id = invitationid AND i.reciever_id = userid
$$;

-- Answer an invitation that the user received about the group (or event) groupid: its new status.
CREATE FUNCTION "spInvitationManagment;3"(invitationid bigint, userid bigint, groupid bigint, status text)
	RETURNS void LANGUAGE sql AS $$
	UPDATE tbl_invitations SET invitation_status = status
	WHERE invitation_id = invitationid AND reciever_id = userid AND ref_id = groupid
$$;

-- The member accepts the group's membership; the group's name comes back.
CREATE FUNCTION "spInvitationManagment;4"(userid bigint, groupid bigint, OUT groupname text) LANGUAGE sql AS $$
	WITH accepted AS (
		UPDATE tbl_group_members SET is_valid = true WHERE group_id = groupid AND member_id = userid RETURNING 1)
	SELECT group_name FROM tbl_groups WHERE group_id = groupid
$$;

-- Invite one member to an event that the user may see (see may_see).
CREATE FUNCTION "spInvitationManagment;5"(userid bigint, eventid bigint, recieverid bigint, senddate timestamp)
	RETURNS void LANGUAGE sql AS $$
	INSERT INTO tbl_invitations (invitation_title, sender_id, reciever_id, sent_date, invitation_status, ref_id,
		invitation_type, invitation_description)
	SELECT 'Invitation to ' || event_title, userid, recieverid, senddate, 'P', event_id, 'E', event_description
	FROM tbl_events WHERE event_id = eventid AND may_see(eventid, userid)
$$;

-- Reply to an event invitation: the reply is an invitation of its own type, about the event.
CREATE FUNCTION "spInvitationManagment;6"(replaytitle text, senderid bigint, recieverid bigint, senddate timestamp,
	eventid bigint, status text, type text, replay text) RETURNS void LANGUAGE sql AS $$
	INSERT INTO tbl_invitations (invitation_title, sender_id, reciever_id, sent_date, invitation_status, ref_id,
		invitation_type, invitation_description)
	VALUES (replaytitle, senderid, recieverid, senddate, status, eventid, type, replay)
$$;

-- The owner tags an e-mail address for the group: the new tag's id and the group's name, or NULL when
-- the group is not the owner's.
CREATE FUNCTION "spTagManagement;1"(taggedby bigint, taggeddate timestamp, emailid text, groupid bigint,
	OUT tagid bigint, OUT groupname text) LANGUAGE sql AS $$
	WITH tagged AS (
		INSERT INTO tbl_tags (tagged_by, tagged_date, email_id, group_id)
		SELECT taggedby, taggeddate, emailid, group_id FROM tbl_groups
		WHERE group_id = groupid AND owner_id = taggedby AND NOT is_deleted
		RETURNING tag_id, group_id)
	SELECT t.tag_id, g.group_name FROM tagged t JOIN tbl_groups g ON g.group_id = t.group_id
$$;

-- The tags of the owner's group, with whether each was accepted.
CREATE FUNCTION "spTagManagement;2"(userid bigint, groupid bigint)
	RETURNS TABLE (email_id text, tagged_date timestamp, is_valid boolean) LANGUAGE sql AS $$
	SELECT t.email_id, t.tagged_date, t.is_valid FROM tbl_tags t JOIN tbl_groups g ON g.group_id = t.group_id
	WHERE t.group_id = groupid AND g.owner_id = userid ORDER BY t.tag_id
$$;

-- The tagged person, logging in with user name and password, accepts the group's membership: status 1,
-- 0 when the log-in fails, -1 when there is no such open tag.
CREATE FUNCTION "spTagManagement;3"(tagid bigint, groupid bigint, taggedbyid bigint, username text, password text,
	OUT status int) LANGUAGE plpgsql AS $$
DECLARE
	member bigint;
BEGIN
	SELECT user_id INTO member FROM tbl_users
	WHERE user_name = username AND user_pwd = crypt(password, user_pwd) AND account_status = 'ACT';
	IF member IS NULL THEN
		status := 0;
		RETURN;
	END IF;
	UPDATE tbl_tags SET is_valid = true
	WHERE tag_id = tagid AND group_id = groupid AND tagged_by = taggedbyid AND NOT is_valid;
	IF NOT FOUND THEN
		status := -1;
		RETURN;
	END IF;
	INSERT INTO tbl_group_members (group_id, member_id, is_valid) VALUES (groupid, member, true)
	ON CONFLICT (group_id, member_id) DO UPDATE SET is_valid = true;
	status := 1;
END
$$;

-- All holidays of the user's calendars.
CREATE FUNCTION "spHolidaySelectAll"(userid bigint)
	RETURNS TABLE (holiday_id bigint, holiday_date timestamp, holiday_description text, holiday_title text,
		calendar_id bigint, calendar_name text) LANGUAGE sql AS $$
	SELECT h.holiday_id, h.holiday_date, h.holiday_description, h.holiday_title, c.calendar_id, c.calendar_name
	FROM tbl_holidays h JOIN tbl_calendars c ON c.calendar_id = h.calendar_id
	WHERE c.user_id = userid ORDER BY h.holiday_date, h.holiday_id
$$;

-- One holiday of the user's calendars.
CREATE FUNCTION "spHolidaySelectSingle"(userid bigint, holidayid bigint)
	RETURNS TABLE (holiday_id bigint, holiday_date timestamp, holiday_description text, holiday_title text,
		calendar_id bigint) LANGUAGE sql AS $$
	SELECT h.holiday_id, h.holiday_date, h.holiday_description, h.holiday_title, h.calendar_id
	FROM tbl_holidays h JOIN tbl_calendars c ON c.calendar_id = h.calendar_id
	WHERE h.holiday_id = holidayid AND c.user_id = userid
$$;

-- Add a holiday to one calendar.
CREATE FUNCTION "spHolidayInsert"(holidaydate timestamp, description text, title text, calendarid bigint)
	RETURNS void LANGUAGE sql AS $$
	INSERT INTO tbl_holidays (calendar_id, holiday_date, holiday_description, holiday_title)
	VALUES (calendarid, holidaydate, description, title)
$$;

-- Delete a holiday from the calendar named only.
CREATE FUNCTION "spHolidayDelete"(holidayid bigint, calendarid bigint) RETURNS void LANGUAGE sql AS $$
	DELETE FROM tbl_holidays WHERE holiday_id = holidayid AND calendar_id = calendarid
$$;

-- Update a holiday of the calendar named.
CREATE FUNCTION "spHolidayUpdate"(holidayid bigint, holidaydate timestamp, description text, title text,
	calendarid bigint) RETURNS void LANGUAGE sql AS $$
	UPDATE tbl_holidays SET holiday_date = holidaydate, holiday_description = description, holiday_title = title
	WHERE holiday_id = holidayid AND calendar_id = calendarid
$$;

-- The holidays of the user's calendar dated from startdate to enddate.
CREATE FUNCTION "spHolidayManagement;1"(userid bigint, calendarid bigint, startdate timestamp, enddate timestamp)
	RETURNS TABLE (holiday_id bigint, holiday_title text, holiday_date timestamp) LANGUAGE sql AS $$
	SELECT h.holiday_id, h.holiday_title, h.holiday_date
	FROM tbl_holidays h JOIN tbl_calendars c ON c.calendar_id = h.calendar_id
	WHERE h.calendar_id = calendarid AND c.user_id = userid AND h.holiday_date BETWEEN startdate AND enddate
	ORDER BY h.holiday_date, h.holiday_id
$$;
