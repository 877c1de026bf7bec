-- Tables of the messaging library (SQLite), as the Fields classes declare them. Index names are prefixed with their table's,
-- since SQLite names indexes once per database.

CREATE TABLE msg_thread (
	id INTEGER PRIMARY KEY AUTOINCREMENT,
	description VARCHAR(150),
	access INTEGER,
	created_on DATETIME,
	created_by INTEGER,
	modified_on DATETIME,
	modified_by INTEGER,
	fk_origin INTEGER,
	fk_origin_id INTEGER
);
CREATE INDEX msg_thread_ix_access ON msg_thread (access);
CREATE INDEX msg_thread_ix_created_by ON msg_thread (created_by);
CREATE INDEX msg_thread_ix_modified_on ON msg_thread (modified_on);
CREATE INDEX msg_thread_ix_modified_by ON msg_thread (modified_by);
CREATE INDEX msg_thread_ix_origin ON msg_thread (fk_origin);
CREATE INDEX msg_thread_ix_origin_id ON msg_thread (fk_origin_id);

CREATE TABLE msg_thread_chat (
	id INTEGER PRIMARY KEY AUTOINCREMENT,
	scope INTEGER,
	state INTEGER
);

CREATE TABLE msg_thread_contact (
	id INTEGER PRIMARY KEY AUTOINCREMENT,
	fk_thread_event INTEGER,
	deleted INTEGER,
	channels INTEGER,
	comment TEXT
);
CREATE UNIQUE INDEX msg_thread_contact_id_uindex ON msg_thread_contact (id);
CREATE INDEX msg_thread_contact_ix_thread_event ON msg_thread_contact (fk_thread_event);
CREATE INDEX msg_thread_contact_ix_deleted ON msg_thread_contact (deleted);

CREATE TABLE msg_thread_email (
	id INTEGER PRIMARY KEY AUTOINCREMENT,
	fk_thread_event INTEGER,
	email TEXT
);
CREATE INDEX msg_thread_email_ix_thread_event ON msg_thread_email (fk_thread_event);
CREATE INDEX msg_thread_email_ix_email ON msg_thread_email (email);

CREATE TABLE msg_thread_email_msgid (
	id INTEGER PRIMARY KEY AUTOINCREMENT,
	fk_thread INTEGER,
	msg_id VARCHAR(128)
);
CREATE INDEX msg_thread_email_msgid_ix_thread ON msg_thread_email_msgid (fk_thread);
CREATE INDEX msg_thread_email_msgid_ix_msg_id ON msg_thread_email_msgid (msg_id);

CREATE TABLE msg_thread_event (
	id INTEGER PRIMARY KEY AUTOINCREMENT,
	fk_thread INTEGER,
	created_on DATETIME,
	created_by INTEGER
);
CREATE INDEX msg_thread_event_ixk_thread ON msg_thread_event (fk_thread);
CREATE INDEX msg_thread_event_ix_created_on ON msg_thread_event (created_on);
CREATE INDEX msg_thread_event_ix_created_by ON msg_thread_event (created_by);

CREATE TABLE msg_thread_event_tag (
	id INTEGER PRIMARY KEY AUTOINCREMENT,
	fk_thread_event INTEGER,
	fk_tag INTEGER,
	state INTEGER
);
CREATE INDEX msg_thread_event_tag_fk_thread_event ON msg_thread_event_tag (fk_thread_event);
CREATE INDEX msg_thread_event_tag_ix_tag ON msg_thread_event_tag (fk_tag);
CREATE INDEX msg_thread_event_tag_ix_state ON msg_thread_event_tag (state);

CREATE TABLE msg_thread_event_update (
	id INTEGER PRIMARY KEY AUTOINCREMENT,
	fk_thread_event INTEGER,
	fk_thread_event_update INTEGER
);
CREATE INDEX msg_thread_event_update_ix_thread_event ON msg_thread_event_update (fk_thread_event);
CREATE INDEX msg_thread_event_update_ix_thread_event_update ON msg_thread_event_update (fk_thread_event_update);

CREATE TABLE msg_thread_files (
	id INTEGER PRIMARY KEY AUTOINCREMENT,
	fk_thread_event INTEGER,
	filename VARCHAR(250),
	fk_mimetype INTEGER,
	fk_fileStorage INTEGER,
	state INTEGER,
	revision INTEGER
);
CREATE INDEX msg_thread_files_ix_thread_event ON msg_thread_files (fk_thread_event);
CREATE INDEX msg_thread_files_ix_mimetype ON msg_thread_files (fk_mimetype);
CREATE INDEX msg_thread_files_ix_filestorage ON msg_thread_files (fk_fileStorage);
CREATE INDEX msg_thread_files_ix_state ON msg_thread_files (state);

CREATE TABLE msg_thread_like (
	id INTEGER PRIMARY KEY AUTOINCREMENT,
	fk_thread_event INTEGER,
	starts_on DATETIME,
	ends_on DATETIME
);
CREATE INDEX msg_thread_like_ix_thread_event ON msg_thread_like (fk_thread_event);

CREATE TABLE msg_thread_link (
	id INTEGER PRIMARY KEY AUTOINCREMENT,
	fk_thread_event INTEGER,
	url VARCHAR(250)
);
CREATE INDEX msg_thread_link_fk_thread_event ON msg_thread_link (fk_thread_event);

CREATE TABLE msg_thread_message (
	id INTEGER PRIMARY KEY AUTOINCREMENT,
	fk_thread_event INTEGER,
	msg TEXT,
	msg_format INTEGER,
	msg_state INTEGER,
	pk_msg INTEGER
);
CREATE INDEX msg_thread_message_ix_thread_event ON msg_thread_message (fk_thread_event);
CREATE INDEX msg_thread_message_ix_state ON msg_thread_message (msg_state);
CREATE INDEX msg_thread_message_ix_pk_msg ON msg_thread_message (pk_msg);

CREATE TABLE msg_thread_notification (
	id INTEGER PRIMARY KEY AUTOINCREMENT,
	fk_thread INTEGER,
	fk_thread_event INTEGER,
	fk_account INTEGER,
	read_on DATETIME,
	reminder_on DATETIME
);
CREATE INDEX msg_thread_notification_ix_thread ON msg_thread_notification (fk_thread);
CREATE INDEX msg_thread_notification_ix_thread_event ON msg_thread_notification (fk_thread_event);
CREATE INDEX msg_thread_notification_ix_account ON msg_thread_notification (fk_account);
CREATE INDEX msg_thread_notification_ix_read ON msg_thread_notification (read_on);
CREATE INDEX msg_thread_notification_ix_reminder ON msg_thread_notification (reminder_on);

CREATE TABLE msg_thread_notify_account (
	id INTEGER PRIMARY KEY AUTOINCREMENT,
	fk_thread_event INTEGER,
	account INTEGER,
	read_on DATETIME
);
CREATE INDEX msg_thread_notify_account_ix_thread_event ON msg_thread_notify_account (fk_thread_event);
CREATE INDEX msg_thread_notify_account_ix_account ON msg_thread_notify_account (account);
CREATE INDEX msg_thread_notify_account_ix_notify_read ON msg_thread_notify_account (read_on);

CREATE TABLE msg_thread_notify_message (
	id INTEGER PRIMARY KEY AUTOINCREMENT,
	fk_thread INTEGER,
	fk_thread_event INTEGER,
	message VARCHAR(150),
	origin_url VARCHAR(250),
	hash VARCHAR(64)
);
CREATE INDEX msg_thread_notify_message_ix_thread ON msg_thread_notify_message (fk_thread);
CREATE INDEX msg_thread_notify_message_ix_thread_event ON msg_thread_notify_message (fk_thread_event);
CREATE INDEX msg_thread_notify_message_ix_origin_url ON msg_thread_notify_message (origin_url);
CREATE INDEX msg_thread_notify_message_ix_hash ON msg_thread_notify_message (hash);

CREATE TABLE msg_thread_origin (
	id INTEGER PRIMARY KEY AUTOINCREMENT,
	description VARCHAR(50) NOT NULL,
	origin_table VARCHAR(50) NOT NULL,
	origin_field VARCHAR(50) NOT NULL,
	created_on DATETIME,
	modified_on DATETIME
);
CREATE UNIQUE INDEX msg_thread_origin_ix_description ON msg_thread_origin (description);
CREATE INDEX msg_thread_origin_ix_origin ON msg_thread_origin (origin_table);
CREATE INDEX msg_thread_origin_ix_origin_field ON msg_thread_origin (origin_field);
CREATE INDEX msg_thread_origin_ix_modified_on ON msg_thread_origin (modified_on);

CREATE TABLE msg_thread_reminder (
	id INTEGER PRIMARY KEY AUTOINCREMENT,
	fk_account INTEGER,
	fk_event INTEGER,
	reminder_on DATETIME,
	last_state INTEGER,
	modified_on DATETIME
);
CREATE UNIQUE INDEX msg_thread_reminder_ux_account ON msg_thread_reminder (fk_account);
CREATE INDEX msg_thread_reminder_ix_reminder ON msg_thread_reminder (reminder_on);
CREATE INDEX msg_thread_reminder_ix_modified_on ON msg_thread_reminder (modified_on);

CREATE TABLE msg_thread_subject (
	id INTEGER PRIMARY KEY AUTOINCREMENT,
	fk_thread_event INTEGER,
	subject VARCHAR(150)
);
CREATE INDEX msg_thread_subject_fk_thread_event ON msg_thread_subject (fk_thread_event);

CREATE TABLE msg_thread_subscribe (
	id INTEGER PRIMARY KEY AUTOINCREMENT,
	fk_thread_event INTEGER,
	fk_account INTEGER,
	state INTEGER
);
CREATE INDEX msg_thread_subscribe_ix_thread_event ON msg_thread_subscribe (fk_thread_event);
CREATE INDEX msg_thread_subscribe_ix_account ON msg_thread_subscribe (fk_account);
CREATE INDEX msg_thread_subscribe_ix_state ON msg_thread_subscribe (state);

CREATE TABLE msg_thread_subscription (
	id INTEGER PRIMARY KEY AUTOINCREMENT,
	fk_thread INTEGER,
	fk_account INTEGER,
	notifications INTEGER,
	created_on DATETIME,
	ended_on DATETIME,
	modified_on DATETIME
);
CREATE INDEX msg_thread_subscription_ix_thread ON msg_thread_subscription (fk_thread);
CREATE INDEX msg_thread_subscription_ix_account ON msg_thread_subscription (fk_account);
CREATE INDEX msg_thread_subscription_ix_notifications ON msg_thread_subscription (notifications);
CREATE INDEX msg_thread_subscription_ix_created ON msg_thread_subscription (created_on);
CREATE INDEX msg_thread_subscription_ix_end ON msg_thread_subscription (ended_on);
CREATE INDEX msg_thread_subscription_ix_modified_on ON msg_thread_subscription (modified_on);

CREATE TABLE msg_thread_tag (
	id INTEGER PRIMARY KEY AUTOINCREMENT,
	fk_thread INTEGER,
	fk_tag INTEGER,
	date_start DATETIME,
	date_end DATETIME
);
CREATE INDEX msg_thread_tag_ix_thread ON msg_thread_tag (fk_thread);
CREATE INDEX msg_thread_tag_ix_tag ON msg_thread_tag (fk_tag);
CREATE INDEX msg_thread_tag_ix_date_start ON msg_thread_tag (date_start);
CREATE INDEX msg_thread_tag_ix_date_end ON msg_thread_tag (date_end);
