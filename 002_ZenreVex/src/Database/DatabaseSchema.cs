namespace ZenreVex.Database
{
    /// <summary>
    /// The tables and functions of the program's own database. Every statement can run again on
    /// a database that has them, so the same text creates a database and updates an older one.
    /// </summary>
    public static class DatabaseSchema
    {
        /// <summary>
        /// Raised when the statements below change; UpdateDatabase records it in database_info.
        /// </summary>
        public const int Version = 3;

        /// <summary>
        /// Tables a built database has. Tables added later (entities_blobs) are left out, so an
        /// older database is not taken for a half-built one: UpdateDatabase adds them.
        /// </summary>
        public static readonly string[] Tables = { "database_info", "handhistory", "players", "player_pdi", "imported_files" };

        public const string Sql = @"
CREATE TABLE IF NOT EXISTS database_info
(
    key text PRIMARY KEY,
    value text NOT NULL
);

CREATE TABLE IF NOT EXISTS handhistory
(
    hh_id serial PRIMARY KEY,
    room_id integer NOT NULL,
    gamenumber bigint NOT NULL,
    date_played timestamp NOT NULL,
    hh text NOT NULL,
    UNIQUE (room_id, gamenumber)
);
CREATE INDEX IF NOT EXISTS handhistory_date_played ON handhistory (date_played);

-- A hand is built once its statistics are saved (UnbuiltHandsProvider.SetHandsBuilt). A database
-- of an older version built the first built_hands_count hands in hh_id order.
DO $$
BEGIN
    IF NOT EXISTS (SELECT 1 FROM information_schema.columns WHERE table_schema = current_schema() AND table_name = 'handhistory' AND column_name = 'is_built') THEN
        ALTER TABLE handhistory ADD COLUMN is_built boolean NOT NULL DEFAULT false;
        UPDATE handhistory SET is_built = true WHERE hh_id IN (SELECT hh_id FROM handhistory ORDER BY hh_id
            LIMIT (SELECT COALESCE(max(value::bigint), 0) FROM database_info WHERE key = 'built_hands_count'));
    END IF;
END $$;

CREATE TABLE IF NOT EXISTS players
(
    room_id integer NOT NULL,
    nickname text NOT NULL,
    vpip_cases integer NOT NULL DEFAULT 0,
    pfr_cases integer NOT NULL DEFAULT 0,
    vpip_opps integer NOT NULL DEFAULT 0,
    limp_cases integer NOT NULL DEFAULT 0,
    limp_opps integer NOT NULL DEFAULT 0,
    hands integer NOT NULL DEFAULT 0,
    PRIMARY KEY (room_id, nickname)
);

-- A player may have several rows (statistics saved in parts); readers merge them.
CREATE TABLE IF NOT EXISTS player_pdi
(
    pdi_id serial PRIMARY KEY,
    room_id integer NOT NULL,
    nickname text NOT NULL,
    pdi bytea,
    winnings_summary bytea NOT NULL
);
CREATE INDEX IF NOT EXISTS player_pdi_player ON player_pdi (room_id, nickname);

-- Entities of one type stored together in one blob (EntitiesToSingleBlob), e.g. tournaments.
CREATE TABLE IF NOT EXISTS entities_blobs
(
    name text PRIMARY KEY,
    data bytea NOT NULL
);

CREATE TABLE IF NOT EXISTS imported_files
(
    file_path text PRIMARY KEY,
    last_modified_date timestamp NOT NULL,
    file_size bigint NOT NULL
);

-- Records a hand-history file as imported in the state it had, or updates its record.
CREATE OR REPLACE FUNCTION update_imported_file(p_file_path text, p_last_modified_date timestamp, p_file_size bigint)
RETURNS void AS $$
BEGIN
    INSERT INTO imported_files (file_path, last_modified_date, file_size)
    VALUES (p_file_path, p_last_modified_date, p_file_size)
    ON CONFLICT (file_path) DO UPDATE
        SET last_modified_date = EXCLUDED.last_modified_date, file_size = EXCLUDED.file_size;
END;
$$ LANGUAGE plpgsql;
";
    }
}
