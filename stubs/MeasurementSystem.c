/* Stand-in for the instrument's native measurement library MeasurementSystem.dll (build as libMeasurementSystem.so): a simulated milliK.
 * Env: MILLIK_INPUT (raw values per channel, re-read at each Initiate), MILLIK_STATE (passwords and calibration,
 * default "/SD Card/MeasurementSystem.state"), MILLIK_REMOTE_PORT (overrides the port StartEthernetProcessing listens on, 127.0.0.1),
 * MILLIK_READING_MS (the conversion time each Initiate takes, in milliseconds; unset, it answers at once). */
/* Build: gcc -shared -fPIC -O2 -o libMeasurementSystem.so MeasurementSystem.c -lpthread
 * MILLIK_INPUT, one entry a line, '#' starts a comment:
 *   <channel> <value>   raw value of the channel: ohms when read as Ohms, mV as mV, mA as mA
 *   scanners <n>        number of Milliskanners found (default 0)
 *   serial <s>, firmware <f>   identity parts (default 112233 and 3.0.0)
 * A channel with no line reads 100 ohm, 0 mV or 4 mA.
 * Results (GetResult): ohms = raw * resistance gain of (range, root-2 current); volts (the program scales
 * to mV itself) = raw mV / 1000 * voltage gain + voltage offset of the channel (volts); mA = raw * current gain.
 * A raw value beyond full scale (115/460/1700/32K/130K/500K ohm by range, 115 mV, 30 mA) fails Initiate.
 * Remote: StartEthernetProcessing listens on 127.0.0.1, one client at a time. Each line
 * "COMMAND [probe] [variable]" waits for the postbox to be free and is posted ('?' as "_Q", probe in byte 0);
 * the reply (SetResponseStrings) goes back followed by "\n"; an empty reply sends nothing.
 * A line "LOCAL" is not posted: it ends the remote state.
 * The calibration values are also written to CalibrationFile.txt beside the state file, the file the
 * program exports.
 */
#define _GNU_SOURCE
#include <arpa/inet.h>
#include <errno.h>
#include <math.h>
#include <netinet/in.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <unistd.h>

#define CHANNELS 256
#define BOX 64

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t postbox_free = PTHREAD_COND_INITIALIZER;

/* kept in the state file */
static int loaded;
static char password[2][64] = { "1234", "5678" };
static char cal_id[4][128];
static double resistance_gain[6][2], voltage_gain = 1, current_gain = 1;
static double voltage_offset[CHANNELS], rjc_offset[CHANNELS];

/* measurement */
static int channel, units, range, wires, root2;
static double result = NAN;
static int scanners;
static char serial[32], firmware[32];
static const double full_scale[6] = { 115, 460, 1700, 32e3, 130e3, 500e3 };

/* remote */
enum { IDLE, POSTED, TAKEN };
static int serial_a, serial_b, ethernet_running, remote, postbox = IDLE;
static int listen_fd = -1, client_fd = -1;
static pthread_t listener;
static char pb_command[BOX], pb_variable[BOX];
static unsigned char pb_probe;

/* Commands CommandHandler handles without a probe index: all their text is the variable. */
static const char no_probe[] = " COUNT? CVD_FORM CVD_FORM? FIND_PROBE? TIME TIME? TEMPERATURE? VOLTAGE? ";

static const char *state_path(void)
{
    const char *p = getenv("MILLIK_STATE");
    return p ? p : "/SD Card/MeasurementSystem.state";
}

static void load_state(void)
{
    char line[512], key[32], *rest;
    int a, b, n;
    double v;
    FILE *f;

    loaded = 1;
    for (a = 0; a < 6; a++)
        resistance_gain[a][0] = resistance_gain[a][1] = 1;
    if (!(f = fopen(state_path(), "r")))
        return;
    while (fgets(line, sizeof line, f)) {
        line[strcspn(line, "\r\n")] = 0;
        n = 0;
        if (sscanf(line, "%31s %n", key, &n) != 1)
            continue;
        rest = n ? line + n : "";
        if (sscanf(key, "password%d", &a) == 1 && a >= 0 && a < 2)
            snprintf(password[a], sizeof password[a], "%s", rest);
        else if (sscanf(key, "calid%d", &a) == 1 && a >= 0 && a < 4)
            snprintf(cal_id[a], sizeof cal_id[a], "%s", rest);
        else if (!strcmp(key, "rgain") && sscanf(rest, "%d %d %lf", &a, &b, &v) == 3 && a >= 0 && a < 6 && b >= 0 && b < 2)
            resistance_gain[a][b] = v;
        else if (!strcmp(key, "vgain"))
            sscanf(rest, "%lf", &voltage_gain);
        else if (!strcmp(key, "cgain"))
            sscanf(rest, "%lf", &current_gain);
        else if (!strcmp(key, "voffset") && sscanf(rest, "%d %lf", &a, &v) == 2 && a >= 0 && a < CHANNELS)
            voltage_offset[a] = v;
        else if (!strcmp(key, "rjc") && sscanf(rest, "%d %lf", &a, &v) == 2 && a >= 0 && a < CHANNELS)
            rjc_offset[a] = v;
    }
    fclose(f);
}

/* The calibration values (identification, gains, offsets), in the state file and in the calibration file. */
static void write_calibration(FILE *f)
{
    int i;

    for (i = 0; i < 4; i++)
        fprintf(f, "calid%d %s\n", i, cal_id[i]);
    for (i = 0; i < 12; i++)
        fprintf(f, "rgain %d %d %.17g\n", i / 2, i % 2, resistance_gain[i / 2][i % 2]);
    fprintf(f, "vgain %.17g\ncgain %.17g\n", voltage_gain, current_gain);
    for (i = 0; i < CHANNELS; i++) {
        if (voltage_offset[i] != 0)
            fprintf(f, "voffset %d %.17g\n", i, voltage_offset[i]);
        if (rjc_offset[i] != 0)
            fprintf(f, "rjc %d %.17g\n", i, rjc_offset[i]);
    }
}

/* Saves the state, and the calibration alone to CalibrationFile.txt beside it (the file the program exports). */
static void save_state(void)
{
    const char *state = state_path(), *slash = strrchr(state, '/');
    char path[4096];
    FILE *f = fopen(state, "w");
    int i;

    if (!f)
        return;
    for (i = 0; i < 2; i++)
        fprintf(f, "password%d %s\n", i, password[i]);
    write_calibration(f);
    fclose(f);
    snprintf(path, sizeof path, "%.*sCalibrationFile.txt", slash ? (int)(slash - state + 1) : 0, state);
    if ((f = fopen(path, "w"))) {
        write_calibration(f);
        fclose(f);
    }
}

/* Takes the lock; the state file is read on the first call. */
static void enter(void)
{
    pthread_mutex_lock(&lock);
    if (!loaded)
        load_state();
}

static void leave(void) { pthread_mutex_unlock(&lock); }
static int set_int(int *where, int value) { enter(); *where = value; leave(); return 0; }
static int get_int(const int *where) { int value; enter(); value = *where; leave(); return value; }
static void fetch(const double *where, double *value) { enter(); *value = *where; leave(); }

/* Stores one calibration value and saves the state. */
static int store(double *where, double value)
{
    enter();
    *where = value;
    save_state();
    leave();
    return 1;
}

/* Reads MILLIK_INPUT: scanner count and identity always, the raw value of channel ch into *raw if given. */
static void read_input(int ch, double *raw)
{
    const char *p = getenv("MILLIK_INPUT");
    char line[256], key[32];
    int c;
    double v;
    FILE *f;

    scanners = 0;
    strcpy(serial, "112233");
    strcpy(firmware, "3.0.0");
    if (!p || !(f = fopen(p, "r")))
        return;
    while (fgets(line, sizeof line, f)) {
        line[strcspn(line, "#\r\n")] = 0;
        if (sscanf(line, "%31s", key) != 1)
            continue;
        if (!strcmp(key, "scanners"))
            sscanf(line, "%*s %d", &scanners);
        else if (!strcmp(key, "serial"))
            sscanf(line, "%*s %31s", serial);
        else if (!strcmp(key, "firmware"))
            sscanf(line, "%*s %31s", firmware);
        else if (raw && sscanf(line, "%d %lf", &c, &v) == 2 && c == ch)
            *raw = v;
    }
    fclose(f);
}

static void put_string(unsigned char *buffer, int *length, const char *text)
{
    snprintf((char *)buffer, *length, "%s", text);
    *length = strlen((char *)buffer);
}

/* ---- identity and measurement ---- */

void GetID(unsigned char *name, int *length)
{
    char id[128];

    enter();
    read_input(0, NULL);
    snprintf(id, sizeof id, "milliK,%s,%s", serial, firmware);
    leave();
    put_string(name, length, id);
}

/* 0 when the channel is taken, 1 for a channel number beyond the stand-in's 256. */
unsigned SetChannel(unsigned ch) { return ch < CHANNELS ? set_int(&channel, ch) : 1; }
void SetUnits(int u) { set_int(&units, u); }
void SetRange(int r) { set_int(&range, r); }
void SetWires(int w) { set_int(&wires, w); }
void SetRoot2Current(int enabled) { set_int(&root2, enabled != 0); }
void GetResult(double *value) { fetch(&result, value); }

/* Measures the channel as set, after the conversion time; 0 on success, 1 for an unknown units or range code,
 * 2 over full scale. */
int Initiate(void)
{
    static const double default_raw[3] = { 100.0, 0.0, 4.0 };
    const char *ms = getenv("MILLIK_READING_MS");
    double raw;
    int error = 0;

    if (ms)
        usleep(atoi(ms) * 1000);
    enter();
    if (units < 0 || units > 2 || range < 0 || range > 5) {
        error = 1;
    } else {
        raw = default_raw[units];
        read_input(channel, &raw);
        if (units == 0) {
            error = (raw < 0 || raw > full_scale[range]) ? 2 : 0;
            result = raw * resistance_gain[range][root2];
        } else if (units == 1) {
            error = fabs(raw) > 115 ? 2 : 0;
            result = raw / 1000 * voltage_gain + voltage_offset[channel];
        } else {
            error = fabs(raw) > 30 ? 2 : 0;
            result = raw * current_gain;
        }
    }
    if (error)
        result = NAN;
    leave();
    return error;
}

/* The reference junction sits at a plain 23 degC; the calibrated offset of the channel is added. */
int GetRjTemperature(int ch, double *value)
{
    if (ch < 0 || ch >= CHANNELS)
        return 0;
    fetch(&rjc_offset[ch], value);
    *value += 23.0;
    return 1;
}

/* A display push to the instrument's own remote interface, which this stand-in does not have. */
void ReportMeasurement(unsigned ch, const unsigned char *measurement, const unsigned char *unit)
{
    (void)ch, (void)measurement, (void)unit;
}

/* ---- Milliskanners ---- */

int MilliskannerCount(void) { int n; enter(); read_input(0, NULL); n = scanners; leave(); return n; }
int MilliskannerFind(void) { return MilliskannerCount() > 0; }

/* Scanner n (from 0) has serial number "SK-<n+1>" and version "1.00"; -1 and "" for one not found. */
int GetScannerSerialNumber(unsigned index, unsigned char *text, int *length)
{
    char s[32] = "";
    int present = (int)index < MilliskannerCount();

    if (present)
        snprintf(s, sizeof s, "SK-%04u", index + 1);
    put_string(text, length, s);
    return present ? 0 : -1;
}

int GetScannerVersion(unsigned index, unsigned char *text, int *length)
{
    int present = (int)index < MilliskannerCount();

    put_string(text, length, present ? "1.00" : "");
    return present ? 0 : -1;
}

/* ---- calibration ---- */

void SetCalIdentification(const unsigned char *name, const unsigned char *company,
                          const unsigned char *temperature, const unsigned char *info)
{
    const unsigned char *parts[4] = { name, company, temperature, info };
    int i;

    enter();
    for (i = 0; i < 4; i++)
        snprintf(cal_id[i], sizeof cal_id[i], "%s", (const char *)parts[i]);
    save_state();
    leave();
}

/* The four identification strings joined by commas: name,company,location,room temperature. */
void GetCalIdentification(unsigned char *response, int *length)
{
    char text[4 * 128 + 4];

    enter();
    snprintf(text, sizeof text, "%s,%s,%s,%s", cal_id[0], cal_id[1], cal_id[2], cal_id[3]);
    leave();
    put_string(response, length, text);
}

/* The standard and information strings are not kept: nothing reads them back. */
int SetResistanceGain(int r, int root2Current, double *gain, const unsigned char *standard)
{
    (void)standard;
    return r >= 0 && r < 6 && store(&resistance_gain[r][root2Current != 0], *gain);
}

void GetResistanceGain(int r, int root2Current, double *gain)
{
    if (r >= 0 && r < 6)
        fetch(&resistance_gain[r][root2Current != 0], gain);
}

int SetVoltageGain(double *gain, const unsigned char *standard, const unsigned char *info)
{
    (void)standard, (void)info;
    return store(&voltage_gain, *gain);
}
void GetVoltageGain(double *gain) { fetch(&voltage_gain, gain); }
int SetVoltageOffset(unsigned char ch, double *offset) { return store(&voltage_offset[ch], *offset); }
void GetVoltageOffset(unsigned char ch, double *offset) { fetch(&voltage_offset[ch], offset); }

int SetCurrentGain(double *gain, const unsigned char *standard) { (void)standard; return store(&current_gain, *gain); }
void GetCurrentGain(double *gain) { fetch(&current_gain, gain); }

int SetRJCOffset(int ch, double *offset, const unsigned char *tcType, const unsigned char *tcSerial,
                 const unsigned char *info)
{
    (void)tcType, (void)tcSerial, (void)info;
    return ch >= 0 && ch < CHANNELS && store(&rjc_offset[ch], *offset);
}

int GetRJCOffset(int ch, double *offset)
{
    if (ch < 0 || ch >= CHANNELS)
        return 0;
    fetch(&rjc_offset[ch], offset);
    return 1;
}

/* Valid when every gain is positive; otherwise *code has bit 0 (a resistance gain), bit 1 (voltage), bit 2 (current). */
int IsCalibrationValid(int *code)
{
    int i, c = 0;

    enter();
    for (i = 0; i < 12; i++)
        if (!(resistance_gain[i / 2][i % 2] > 0))
            c |= 1;
    if (!(voltage_gain > 0))
        c |= 2;
    if (!(current_gain > 0))
        c |= 4;
    leave();
    *code = c;
    return c == 0;
}

/* ---- passwords: '\0' user, '\1' calibration; any other kind is refused ---- */

int IsPasswordValid(const unsigned char *text, char which)
{
    int valid = 0;

    enter();
    if (which == 0 || which == 1)
        valid = strcmp((const char *)text, password[(int)which]) == 0;
    leave();
    return valid;
}

void ChangePassword(const unsigned char *text, char which)
{
    enter();
    if (which == 0 || which == 1) {
        snprintf(password[(int)which], sizeof password[0], "%s", (const char *)text);
        save_state();
    }
    leave();
}

/* The key is the FNV-1a hash of the kind and the stored password, as 8 hex digits ("" for another kind). */
void GetPasswordRecoveryKey(unsigned char *key, int *length, char which)
{
    unsigned hash = 2166136261u ^ (unsigned char)which;
    const char *p;
    char text[16] = "";

    enter();
    if (which == 0 || which == 1) {
        for (p = password[(int)which]; *p; p++)
            hash = (hash * 16777619u) ^ (unsigned char)*p;
        snprintf(text, sizeof text, "%08X", hash * 16777619u);
    }
    leave();
    put_string(key, length, text);
}

/* ---- serial remote (no serial line here: a flag only) ---- */

int StartSerialProcessingA(int port) { (void)port; return set_int(&serial_a, 1); }
int StartSerialProcessingB(int port) { (void)port; return set_int(&serial_b, 1); }
int StopSerialProcessingA(void) { return set_int(&serial_a, 0); }
int StopSerialProcessingB(void) { return set_int(&serial_b, 0); }
int IsSerialProcessingARunning(void) { return get_int(&serial_a); }
int IsSerialProcessingBRunning(void) { return get_int(&serial_b); }
int IsEthernetProcessingRunning(void) { return get_int(&ethernet_running); }

/* ---- remote postbox over TCP ---- */

/* Posts one received line, waiting while the previous command is still in the postbox. */
static void post_line(char *line)
{
    char *command, *rest, spaced[BOX + 2];
    size_t i, n;

    line[strcspn(line, "\r")] = 0;
    command = line + strspn(line, " ");
    if (!*command)
        return;
    rest = command + strcspn(command, " ");
    if (*rest)
        *rest++ = 0;
    rest += strspn(rest, " ");

    snprintf(spaced, sizeof spaced, " %s ", command);
    pthread_mutex_lock(&lock);
    if (!strcmp(command, "LOCAL")) {
        remote = 0;
        pthread_mutex_unlock(&lock);
        return;
    }
    while (postbox != IDLE && ethernet_running)
        pthread_cond_wait(&postbox_free, &lock);
    if (ethernet_running) {
        pb_probe = 0;
        n = strspn(rest, "0123456789");
        if (!strstr(no_probe, spaced) && n && (rest[n] == 0 || rest[n] == ' ')) {
            pb_probe = (unsigned char)atoi(rest);
            rest += n;
            rest += strspn(rest, " ");
        }
        memset(pb_command, 0, BOX);
        for (i = 0; *command && i < BOX - 3; command++) {
            if (*command == '?') {
                pb_command[i++] = '_';
                pb_command[i++] = 'Q';
            } else {
                pb_command[i++] = *command;
            }
        }
        strncpy(pb_variable, rest, BOX - 1);
        postbox = POSTED;
        remote = 1;
    }
    pthread_mutex_unlock(&lock);
}

static void *listen_thread(void *unused)
{
    char buffer[512], *end;
    size_t length;
    ssize_t n;
    int fd;

    (void)unused;
    for (;;) {
        fd = accept4(listen_fd, NULL, NULL, SOCK_CLOEXEC);
        if (fd < 0 && errno == EINTR)
            continue;
        if (fd < 0)
            break;
        pthread_mutex_lock(&lock);
        if (ethernet_running)
            client_fd = fd;
        pthread_mutex_unlock(&lock);
        length = 0;
        while (client_fd == fd) {
            n = recv(fd, buffer + length, sizeof buffer - 1 - length, 0);
            if (n < 0 && errno == EINTR)
                continue;
            if (n <= 0)
                break;
            length += n;
            while ((end = memchr(buffer, '\n', length))) {
                *end = 0;
                post_line(buffer);
                length -= end + 1 - buffer;
                memmove(buffer, end + 1, length);
            }
            if (length == sizeof buffer - 1)
                length = 0; /* an overlong line is dropped */
        }
        pthread_mutex_lock(&lock);
        client_fd = -1;
        pthread_mutex_unlock(&lock);
        close(fd);
    }
    return NULL;
}

int StartEthernetProcessing(int port)
{
    struct sockaddr_in address;
    const char *p = getenv("MILLIK_REMOTE_PORT");
    int one = 1, fd, error = 0;

    pthread_mutex_lock(&lock);
    if (!ethernet_running) {
        memset(&address, 0, sizeof address);
        address.sin_family = AF_INET;
        address.sin_port = htons(p ? atoi(p) : port);
        address.sin_addr.s_addr = htonl(INADDR_LOOPBACK);
        fd = socket(AF_INET, SOCK_STREAM | SOCK_CLOEXEC, 0);
        setsockopt(fd, SOL_SOCKET, SO_REUSEADDR, &one, sizeof one);
        if (bind(fd, (struct sockaddr *)&address, sizeof address) || listen(fd, 1)) {
            close(fd);
            error = 1;
        } else {
            listen_fd = fd;
            ethernet_running = 1;
            pthread_create(&listener, NULL, listen_thread, NULL);
        }
    }
    pthread_mutex_unlock(&lock);
    return error;
}

int StopEthernetProcessing(void)
{
    int running;

    pthread_mutex_lock(&lock);
    if ((running = ethernet_running)) {
        ethernet_running = 0;
        postbox = IDLE;
        shutdown(listen_fd, SHUT_RDWR);
        if (client_fd >= 0)
            shutdown(client_fd, SHUT_RDWR);
        pthread_cond_broadcast(&postbox_free);
    }
    pthread_mutex_unlock(&lock);
    if (running) {
        pthread_join(listener, NULL);
        close(listen_fd);
    }
    return 0;
}

int GetRemoteStatus(void) { return get_int(&remote); }
void SetLocal(void) { set_int(&remote, 0); }
int PollForCommand(void) { return get_int(&postbox) == POSTED; }

/* Hands the posted command over: the command with "_Q", the probe in byte 0 and the variable (the
 * caller's buffers are 64 bytes). Nothing posted gives empty ones. */
void GetCommandStrings(unsigned char *command, unsigned char *probe, unsigned char *variable)
{
    pthread_mutex_lock(&lock);
    memset(command, 0, BOX);
    memset(probe, 0, BOX);
    memset(variable, 0, BOX);
    if (postbox == POSTED) {
        memcpy(command, pb_command, BOX);
        probe[0] = pb_probe;
        memcpy(variable, pb_variable, BOX);
        postbox = TAKEN;
    }
    pthread_mutex_unlock(&lock);
}

/* Sends a reply (up to 64 bytes, ended by "\n") to the client and frees the postbox. */
static void reply(const unsigned char *variable)
{
    char text[BOX + 1];
    size_t n = strnlen((const char *)variable, BOX);

    memcpy(text, variable, n);
    text[n] = '\n';
    pthread_mutex_lock(&lock);
    if (n && client_fd >= 0)
        send(client_fd, text, n + 1, MSG_NOSIGNAL);
    postbox = IDLE;
    pthread_cond_broadcast(&postbox_free);
    pthread_mutex_unlock(&lock);
}

void SetResponseStrings(const unsigned char *command, const unsigned char *probe, const unsigned char *variable)
{
    (void)command, (void)probe;
    reply(variable);
}
