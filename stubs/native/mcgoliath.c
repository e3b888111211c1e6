/* Stands in for the native analytics library mcgoliath (Goliath): exports only the functions the game
   calls. Events are kept in packages like the service does and, where the service would send a package,
   it is appended as JSON lines to a local file (goliath_events.jsonl in the working directory). Events not
   sent yet are serialized to goliath_pending.jsonl at the serialization interval and sent after a restart. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

typedef void (*flow_cb)(void);
typedef void (*tx_ok_cb)(const char *, const char *);
typedef void (*tx_fail_cb)(int, const char *);

#define MAX_GLOBALS 64
#define MAX_QUEUE 256

static char environment[64], sender[64], game_name[128], game_id[128], version[64], endpoint[256];
static char user_id[128], session_id[128];
static char global_keys[MAX_GLOBALS][64], global_values[MAX_GLOBALS][256];
static int global_count;
static int max_events = 3, transmission_interval = 2000, serialization_interval = 4000;
static char *queue[MAX_QUEUE];
static int queue_count, started;
static double last_flush_ms, last_serialization_ms;
static flow_cb on_start, on_stop, on_send_ok, on_send_error;
static tx_ok_cb on_tx_ok;
static tx_fail_cb on_tx_fail;
static const char *events_file = "goliath_events.jsonl";
static const char *pending_file = "goliath_pending.jsonl";

typedef struct { char type[48]; char *buf; size_t len, cap; } event_t;

static double now_ms(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_REALTIME, &ts);
    return ts.tv_sec * 1000.0 + ts.tv_nsec / 1e6;
}

static void copy(char *dst, size_t size, const char *src)
{
    snprintf(dst, size, "%s", src ? src : "");
}

static void append(event_t *e, const char *s)
{
    size_t n = strlen(s);
    if (e->len + n + 1 > e->cap)
    {
        e->cap = (e->len + n + 1) * 2;
        e->buf = realloc(e->buf, e->cap);
    }
    memcpy(e->buf + e->len, s, n + 1);
    e->len += n;
}

static void append_escaped(event_t *e, const char *s)
{
    char c[8];
    append(e, "\"");
    for (; s && *s; s++)
    {
        if (*s == '"' || *s == '\\') { c[0] = '\\'; c[1] = *s; c[2] = 0; }
        else if ((unsigned char)*s < 0x20) snprintf(c, sizeof c, "\\u%04x", *s);
        else { c[0] = *s; c[1] = 0; }
        append(e, c);
    }
    append(e, "\"");
}

static void flush_queue(void)
{
    FILE *f;
    int i;
    event_t request = {{0}, NULL, 0, 0};
    if (queue_count == 0)
        return;
    f = fopen(events_file, "a");
    if (!f)
    {
        if (on_tx_fail) on_tx_fail(-1, events_file);
        if (on_send_error) on_send_error();
        return;
    }
    for (i = 0; i < queue_count; i++)
    {
        fprintf(f, "%s\n", queue[i]);
        append(&request, queue[i]);
        append(&request, "\n");
        free(queue[i]);
    }
    fclose(f);
    queue_count = 0;
    remove(pending_file);
    last_flush_ms = now_ms();
    if (on_tx_ok) on_tx_ok("{\"status\":\"ok\"}", request.buf);
    if (on_send_ok) on_send_ok();
    free(request.buf);
}

static void serialize_queue(void)
{
    int i;
    FILE *f = fopen(pending_file, "w");
    if (!f)
        return;
    for (i = 0; i < queue_count; i++)
        fprintf(f, "%s\n", queue[i]);
    fclose(f);
    last_serialization_ms = now_ms();
}

static void load_pending(void)
{
    char line[65536];
    FILE *f = fopen(pending_file, "r");
    if (!f)
        return;
    while (queue_count < MAX_QUEUE && fgets(line, sizeof line, f))
    {
        line[strcspn(line, "\n")] = 0;
        if (*line)
            queue[queue_count++] = strdup(line);
    }
    fclose(f);
}

static int enqueue(const char *type, const char *params_json)
{
    event_t e = {{0}, NULL, 0, 0};
    char num[64];
    int i;
    if (!type || !*type)
        return 1;
    append(&e, "{\"type\":");
    append_escaped(&e, type);
    snprintf(num, sizeof num, ",\"timestamp\":%.0f", now_ms());
    append(&e, num);
    append(&e, ",\"environment\":"); append_escaped(&e, environment);
    append(&e, ",\"sender\":"); append_escaped(&e, sender);
    append(&e, ",\"game\":"); append_escaped(&e, game_name);
    append(&e, ",\"game_id\":"); append_escaped(&e, game_id);
    append(&e, ",\"version\":"); append_escaped(&e, version);
    append(&e, ",\"user_id\":"); append_escaped(&e, user_id);
    append(&e, ",\"session_id\":"); append_escaped(&e, session_id);
    append(&e, ",\"global\":{");
    for (i = 0; i < global_count; i++)
    {
        if (i) append(&e, ",");
        append_escaped(&e, global_keys[i]);
        append(&e, ":");
        append_escaped(&e, global_values[i]);
    }
    append(&e, "},\"parameters\":");
    append(&e, params_json && *params_json ? params_json : "{}");
    append(&e, "}");
    if (queue_count == MAX_QUEUE)
        flush_queue();
    queue[queue_count++] = e.buf;
    if (now_ms() - last_serialization_ms >= serialization_interval)
        serialize_queue();
    if (started && (queue_count >= max_events || now_ms() - last_flush_ms >= transmission_interval))
        flush_queue();
    return 0;
}

void goliathSetEnvironment(const char *v) { copy(environment, sizeof environment, v); }
void goliathSetSender(const char *v) { copy(sender, sizeof sender, v); }
void goliathSetGameName(const char *v) { copy(game_name, sizeof game_name, v); }

void goliathSetup(const char *gid, const char *api_key, const char *ver, const char *url, const char *secret)
{
    (void)api_key; (void)secret;
    copy(game_id, sizeof game_id, gid);
    copy(version, sizeof version, ver);
    copy(endpoint, sizeof endpoint, url);
}

void goliathSetMaxNumberOfEventsPerPackage(int n) { max_events = n > 0 ? n : 1; }
void goliathSetTransmissionInterval(int ms) { transmission_interval = ms; }
void goliathSetSerializationInterval(int ms) { serialization_interval = ms; }

void goliathSetCallbacks(flow_cb start, flow_cb stop, flow_cb ok, flow_cb err, tx_ok_cb tx_ok, tx_fail_cb tx_fail)
{
    on_start = start; on_stop = stop; on_send_ok = ok; on_send_error = err; on_tx_ok = tx_ok; on_tx_fail = tx_fail;
}

void goliathSetUserId(const char *v) { copy(user_id, sizeof user_id, v); }
void goliathSetSessionId(const char *v) { copy(session_id, sizeof session_id, v); }
void goliathClearGlobalParameters(void) { global_count = 0; }

void goliathAddGlobalParameter(const char *key, const char *value)
{
    int i;
    for (i = 0; i < global_count && strcmp(global_keys[i], key) != 0; i++)
        ;
    if (i == MAX_GLOBALS)
        return;
    copy(global_keys[i], sizeof global_keys[i], key);
    copy(global_values[i], sizeof global_values[i], value);
    if (i == global_count)
        global_count++;
}

int goliathPostEvent(const char *type, const char *params_json) { return enqueue(type, params_json); }

void goliathStart(void)
{
    if (started)
        return;
    started = 1;
    last_flush_ms = now_ms();
    if (queue_count == 0)
        load_pending();
    if (on_start) on_start();
    enqueue("session", "{\"action\":\"start\"}");
}

void goliathStop(void)
{
    if (!started)
        return;
    enqueue("session", "{\"action\":\"stop\"}");
    flush_queue();
    started = 0;
    if (on_stop) on_stop();
}

const char *goliathGetPathForSavedFile(void) { return events_file; }

/* GoliathSimple ClientInit event: one JSON object filled by the setters, queued on post. */
void *goliathSimpleClientInitCreate(void)
{
    event_t *e = calloc(1, sizeof(event_t));
    copy(e->type, sizeof e->type, "client_init");
    append(e, "{");
    return e;
}

static int set_raw(void *ev, const char *key, const char *raw)
{
    event_t *e = ev;
    if (!e || !key) return 1;
    if (e->len > 1) append(e, ",");
    append_escaped(e, key);
    append(e, ":");
    append(e, raw);
    return 0;
}

static int set_string(void *ev, const char *key, const char *value)
{
    event_t *e = ev;
    if (!e || !key) return 1;
    if (e->len > 1) append(e, ",");
    append_escaped(e, key);
    append(e, ":");
    append_escaped(e, value ? value : "");
    return 0;
}

int goliathSimpleClientInitSetDeviceCompromised(void *e, int v) { return set_raw(e, "device_compromised", v ? "true" : "false"); }
int goliathSimpleClientInitSetNotificationsEnabled(void *e, int v) { return set_raw(e, "notifications_enabled", v ? "true" : "false"); }
int goliathSimpleClientInitSetPushToken(void *e, const char *v) { return set_string(e, "push_token", v); }
int goliathSimpleClientInitSetNotificationId(void *e, const char *v) { return set_string(e, "notification_id", v); }
int goliathSimpleClientInitSetFacebookId(void *e, const char *v) { return set_string(e, "facebook_id", v); }
int goliathSimpleClientInitSetFacebookIdForBusiness(void *e, const char *v) { return set_string(e, "facebook_id_for_business", v); }
int goliathSimpleClientInitSetGooglePlusId(void *e, const char *v) { return set_string(e, "google_plus_id", v); }
int goliathSimpleClientInitSetGoogleGamerId(void *e, const char *v) { return set_string(e, "google_gamer_id", v); }
int goliathSimpleClientInitSetNorronorId(void *e, const char *v) { return set_string(e, "norronor_id", v); }
int goliathSimpleClientInitSetDateOfBirth(void *e, const char *v) { return set_string(e, "date_of_birth", v); }
int goliathSimpleClientInitSetGender(void *e, const char *v) { return set_string(e, "gender", v); }
int goliathSimpleClientInitSetEmail(void *e, const char *v) { return set_string(e, "email", v); }

int goliathSimpleClientInitPost(void *ev)
{
    event_t *e = ev;
    int result;
    if (!e) return 1;
    append(e, "}");
    result = enqueue(e->type, e->buf);
    e->len--;
    e->buf[e->len] = 0;
    return result;
}

void goliathSimpleClientInitDestroy(void *ev)
{
    event_t *e = ev;
    if (!e) return;
    free(e->buf);
    free(e);
}
