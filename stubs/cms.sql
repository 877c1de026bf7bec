-- Stand-in for the CMS's own tables that the messaging library joins: accounts and tags.
CREATE TABLE accounts (
	id INTEGER PRIMARY KEY AUTOINCREMENT,
	name VARCHAR(150),
	email VARCHAR(250),
	origin INTEGER,
	is_active INTEGER,
	login_failed INTEGER,
	date_last_attempt DATETIME,
	password_change INTEGER,
	fk_culture INTEGER,
	has_avatar INTEGER,
	switches INTEGER
);

CREATE TABLE tags (
	id INTEGER PRIMARY KEY AUTOINCREMENT,
	tag VARCHAR(150)
);
