CREATE TABLE _LOGGING
(
	anLevel		int,
	acMessage	varchar(max)
);
