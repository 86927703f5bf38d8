/*
 * Stands in for the native dbf_lib.dll (dBase III files, text in code page 936), which no registry
 * serves: the functions that 004's DBFLib imports, reading and writing real DBF files. Built on Linux
 * by dbf_lib.csproj as dbf_lib.dll.so (the name DllImport("dbf_lib.dll") probes there); on Windows
 * the real dbf_lib.dll ships beside the program.
 *
 * Every call returns 0 on success, a negative code on failure. The record count is read again from
 * the file's header on each call, so records that another program appends are seen. The .NET
 * marshaller hands ANSI strings as UTF-8 on Linux: field text is converted to GBK when written and
 * back to UTF-8 when read. The lock modes (share, exclusive, auto lock) are not applied.
 */
#include <iconv.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define OPEN_MODE_READ_WRITE 8

typedef struct {
    char type;
    int offset; /* from the start of the record (the deletion flag is byte 0) */
    int length;
} dbf_field;

typedef struct {
    FILE *fp;
    int writable;
    int header_len;
    int record_len;
    int field_count;
    dbf_field *fields;
    unsigned char *record; /* the record buffer */
} dbf_handle;

static unsigned int rd32(const unsigned char *p) { return p[0] | (p[1] << 8) | (p[2] << 16) | ((unsigned int)p[3] << 24); }

static long record_count(dbf_handle *h)
{
    unsigned char head[8];
    fflush(h->fp);
    if (fseek(h->fp, 0, SEEK_SET) != 0 || fread(head, 1, 8, h->fp) != 8)
        return -1;
    return (long)rd32(head + 4);
}

static int write_count(dbf_handle *h, unsigned int count)
{
    time_t now = time(NULL);
    struct tm *t = localtime(&now);
    unsigned char head[7] = {(unsigned char)t->tm_year, (unsigned char)(t->tm_mon + 1), (unsigned char)t->tm_mday,
                             (unsigned char)(count & 0xff), (unsigned char)((count >> 8) & 0xff),
                             (unsigned char)((count >> 16) & 0xff), (unsigned char)((count >> 24) & 0xff)};
    if (fseek(h->fp, 1, SEEK_SET) != 0 || fwrite(head, 1, 7, h->fp) != 7)
        return -1;
    return fflush(h->fp) == 0 ? 0 : -1;
}

/* converts with iconv; falls back to the bytes as they are when the text does not convert */
static size_t convert(const char *to, const char *from, const char *in, size_t inlen, char *out, size_t outlen)
{
    iconv_t cd = iconv_open(to, from);
    char *pin = (char *)in, *pout = out;
    size_t left = inlen, room = outlen;
    if (cd != (iconv_t)-1) {
        size_t r = iconv(cd, &pin, &left, &pout, &room);
        iconv_close(cd);
        if (r != (size_t)-1)
            return outlen - room;
    }
    if (inlen > outlen)
        inlen = outlen;
    memcpy(out, in, inlen);
    return inlen;
}

int DBF_Open(void **hHandle, const char *filename, int mode)
{
    unsigned char head[32], desc[32];
    dbf_handle *h;
    int writable = (mode & OPEN_MODE_READ_WRITE) != 0, n, i, offset = 1;
    FILE *fp;
    if (hHandle == NULL || filename == NULL)
        return -1;
    fp = fopen(filename, writable ? "r+b" : "rb");
    if (fp == NULL)
        return -2;
    if (fread(head, 1, 32, fp) != 32) {
        fclose(fp);
        return -3;
    }
    h = calloc(1, sizeof(dbf_handle));
    h->fp = fp;
    h->writable = writable;
    h->header_len = head[8] | (head[9] << 8);
    h->record_len = head[10] | (head[11] << 8);
    n = (h->header_len - 33) / 32;
    h->fields = calloc(n > 0 ? n : 1, sizeof(dbf_field));
    for (i = 0; i < n; i++) {
        if (fread(desc, 1, 32, fp) != 32 || desc[0] == 0x0D)
            break;
        h->fields[i].type = (char)desc[11];
        h->fields[i].offset = offset;
        h->fields[i].length = desc[16];
        offset += desc[16];
    }
    h->field_count = i;
    if (h->record_len < offset)
        h->record_len = offset;
    h->record = malloc(h->record_len);
    memset(h->record, ' ', h->record_len);
    *hHandle = h;
    return 0;
}

int DBF_Close(void *hHandle)
{
    dbf_handle *h = hHandle;
    if (h == NULL)
        return -1;
    fclose(h->fp);
    free(h->fields);
    free(h->record);
    free(h);
    return 0;
}

int DBF_GetRecordNumber(void *hHandle)
{
    dbf_handle *h = hHandle;
    return h == NULL ? -1 : (int)record_count(h);
}

int DBF_ReadRecord(void *hHandle, int rec)
{
    dbf_handle *h = hHandle;
    if (h == NULL || rec < 0 || rec >= record_count(h))
        return -1;
    if (fseek(h->fp, (long)h->header_len + (long)rec * h->record_len, SEEK_SET) != 0 ||
        fread(h->record, 1, h->record_len, h->fp) != (size_t)h->record_len)
        return -2;
    return 0;
}

int DBF_GetField(void *hHandle, unsigned int index, char *buf, unsigned int bufLen)
{
    dbf_handle *h = hHandle;
    size_t n;
    if (h == NULL || buf == NULL || bufLen == 0 || index >= (unsigned int)h->field_count)
        return -1;
    n = convert("UTF-8", "GBK", (char *)h->record + h->fields[index].offset, h->fields[index].length, buf, bufLen - 1);
    buf[n] = 0;
    return 0;
}

int DBF_SetField(void *hHandle, unsigned int index, const char *data)
{
    dbf_handle *h = hHandle;
    char text[1024];
    size_t n;
    dbf_field *f;
    if (h == NULL || index >= (unsigned int)h->field_count)
        return -1;
    f = &h->fields[index];
    n = data == NULL ? 0 : convert("GBK", "UTF-8", data, strlen(data), text, sizeof(text));
    if (n > (size_t)f->length)
        n = f->length; /* cut at the column's width */
    memset(h->record + f->offset, ' ', f->length);
    if (f->type == 'N' || f->type == 'F')
        memcpy(h->record + f->offset + f->length - n, text, n); /* numbers stand to the right */
    else
        memcpy(h->record + f->offset, text, n);
    return 0;
}

int DBF_ClearRecordBuffer(void *hHandle)
{
    dbf_handle *h = hHandle;
    if (h == NULL)
        return -1;
    memset(h->record, ' ', h->record_len);
    return 0;
}

int DBF_WriteRecord(void *hHandle, int rec)
{
    dbf_handle *h = hHandle;
    if (h == NULL || !h->writable || rec < 0 || rec >= record_count(h))
        return -1;
    if (fseek(h->fp, (long)h->header_len + (long)rec * h->record_len, SEEK_SET) != 0 ||
        fwrite(h->record, 1, h->record_len, h->fp) != (size_t)h->record_len)
        return -2;
    return fflush(h->fp) == 0 ? 0 : -3;
}

int DBF_AppendRecord(void *hHandle)
{
    dbf_handle *h = hHandle;
    long count;
    const unsigned char eof = 0x1A;
    if (h == NULL || !h->writable || (count = record_count(h)) < 0)
        return -1;
    if (fseek(h->fp, (long)h->header_len + count * h->record_len, SEEK_SET) != 0 ||
        fwrite(h->record, 1, h->record_len, h->fp) != (size_t)h->record_len ||
        fwrite(&eof, 1, 1, h->fp) != 1)
        return -2;
    return write_count(h, (unsigned int)count + 1);
}

int DBF_Flush(void *hHandle)
{
    dbf_handle *h = hHandle;
    return h == NULL || fflush(h->fp) != 0 ? -1 : 0;
}
