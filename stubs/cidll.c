/*
 * Stand-in for cidll.dll, the file encryption of the Windows CE device. Not the device's cipher:
 * a small replacement that really encrypts and decrypts a file in place with a keystream derived
 * from the password. An encrypted file starts with the little-endian int 0x48465243, holds a
 * check value of the password and is always longer than 80 bytes.
 */
#include <sys/time.h>
#include "device.h"

#define MAGIC 0x48465243u
#define HEADER 96
#define ERROR_FILE_NOT_FOUND 2
#define ERROR_INVALID_PASSWORD 86
#define ERROR_ALREADY_EXISTS 183
#define MODE_KEEP_FILE_TIME 1

static uint64_t hash(const char *purpose, const uint8_t *salt, const wchar16 *password)
{
    uint64_t h = 0xcbf29ce484222325ull;
    for (const char *c = purpose; *c; c++) h = (h ^ (uint8_t)*c) * 0x100000001b3ull;
    for (int i = 0; i < 16; i++) h = (h ^ salt[i]) * 0x100000001b3ull;
    for (size_t i = 0; i < u16len(password); i++) {
        h = (h ^ (password[i] & 0xff)) * 0x100000001b3ull;
        h = (h ^ (password[i] >> 8)) * 0x100000001b3ull;
    }
    return h;
}

static uint64_t next_key(uint64_t *state)
{
    uint64_t z = (*state += 0x9e3779b97f4a7c15ull);
    z = (z ^ (z >> 30)) * 0xbf58476d1ce4e5b9ull;
    z = (z ^ (z >> 27)) * 0x94d049bb133111ebull;
    return z ^ (z >> 31);
}

static void apply_keystream(uint8_t *data, size_t size, uint64_t seed)
{
    uint64_t key = 0;
    for (size_t i = 0; i < size; i++) {
        if (i % 8 == 0) key = next_key(&seed);
        data[i] ^= (uint8_t)(key >> (8 * (i % 8)));
    }
}

static uint8_t *read_all(const char *path, size_t *size)
{
    FILE *f = fopen(path, "rb");
    if (!f) return NULL;
    fseek(f, 0, SEEK_END);
    long length = ftell(f);
    fseek(f, 0, SEEK_SET);
    uint8_t *data = malloc(length > 0 ? length : 1);
    *size = fread(data, 1, length, f);
    fclose(f);
    return data;
}

static int is_encrypted(const uint8_t *data, size_t size)
{
    uint32_t magic;
    if (size <= 80) return 0;
    memcpy(&magic, data, 4);
    return magic == MAGIC;
}

int CICCrryyppttooFileEx(const wchar16 *password, int decrypt, const wchar16 *file, int mode)
{
    char *path = device_path(file);
    struct stat st;
    size_t size = 0;
    uint8_t *data = stat(path, &st) == 0 ? read_all(path, &size) : NULL;
    if (!data) { free(path); return ERROR_FILE_NOT_FOUND; }
    int rc = 0;
    uint8_t *out = NULL;
    size_t outSize = 0;
    if (!decrypt) {
        if (is_encrypted(data, size)) rc = ERROR_ALREADY_EXISTS;
        else {
            outSize = HEADER + size;
            out = calloc(1, outSize);
            uint32_t header[2] = {MAGIC, 1};
            memcpy(out, header, 8);
            FILE *random = fopen("/dev/urandom", "rb");
            if (!random || fread(out + 8, 1, 16, random) != 16) memcpy(out + 8, &st.st_ino, sizeof st.st_ino);
            if (random) fclose(random);
            uint64_t check = hash("check", out + 8, password), length = size;
            memcpy(out + 24, &check, 8);
            memcpy(out + 32, &length, 8);
            memcpy(out + HEADER, data, size);
            apply_keystream(out + HEADER, size, hash("key", out + 8, password));
        }
    } else {
        uint64_t check, length;
        if (!is_encrypted(data, size) || size < HEADER) rc = ERROR_ALREADY_EXISTS;
        else {
            memcpy(&check, data + 24, 8);
            memcpy(&length, data + 32, 8);
            if (check != hash("check", data + 8, password) || length > size - HEADER) rc = ERROR_INVALID_PASSWORD;
            else {
                outSize = length;
                out = malloc(outSize ? outSize : 1);
                memcpy(out, data + HEADER, outSize);
                apply_keystream(out, outSize, hash("key", data + 8, password));
            }
        }
    }
    if (!rc) {
        FILE *f = fopen(path, "wb");
        if (!f || fwrite(out, 1, outSize, f) != outSize) rc = ERROR_FILE_NOT_FOUND;
        if (f) fclose(f);
        if (!rc && (mode & MODE_KEEP_FILE_TIME)) {
            struct timeval times[2] = {{st.st_atime, 0}, {st.st_mtime, 0}};
            utimes(path, times);
        }
    }
    free(out);
    free(data);
    free(path);
    return rc;
}

int CICCrryyppttooFile(const wchar16 *password, int decrypt, const wchar16 *file)
{
    return CICCrryyppttooFileEx(password, decrypt, file, 0);
}

int CICCrryyppttooDisplayCIInfo(void)
{
    device_log("encryption stand-in 1.0");
    return 0;
}

int CICCrryyppttooDisplayFileInfo(const wchar16 *file)
{
    char *path = device_path(file), *name = u16_to_utf8(file);
    size_t size = 0;
    uint8_t *data = read_all(path, &size);
    if (data) device_log("%s: %s, %zu bytes", name, is_encrypted(data, size) ? "encrypted" : "not encrypted", size);
    int rc = data ? 0 : ERROR_FILE_NOT_FOUND;
    free(data);
    free(path);
    free(name);
    return rc;
}
