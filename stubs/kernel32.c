/*
 * Stand-in for Windows' kernel32 INI calls, WritePrivateProfileString and
 * GetPrivateProfileString, as Config calls them; built into libkernel32.so.
 * Strings come as UTF-8; section and key names match without regard to case.
 */
#define _GNU_SOURCE
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>

/* Cuts the blanks around s in place and returns its first character. */
static char *trim(char *s)
{
    char *end;
    while (isspace((unsigned char)*s))
    {
        s++;
    }
    end = s + strlen(s);
    while (end > s && isspace((unsigned char)end[-1]))
    {
        *--end = '\0';
    }
    return s;
}

/* Is the line a header? Sets *match when it names section. */
static int is_header(const char *line, const char *section, int *match)
{
    char buf[4096];
    char *s, *close;
    snprintf(buf, sizeof buf, "%s", line);
    s = trim(buf);
    if (*s != '[' || (close = strchr(s, ']')) == NULL)
    {
        return 0;
    }
    *close = '\0';
    *match = strcasecmp(trim(s + 1), section) == 0;
    return 1;
}

/* The trimmed value when the line holds key, else NULL; the line is changed. */
static char *value_of(char *line, const char *key)
{
    char *eq = strchr(line, '=');
    if (eq == NULL)
    {
        return NULL;
    }
    *eq = '\0';
    if (strcasecmp(trim(line), key) != 0)
    {
        return NULL;
    }
    return trim(eq + 1);
}

long WritePrivateProfileString(const char *section, const char *key, const char *value, const char *path)
{
    FILE *f;
    char *data, *line, *next, *copy, *start = NULL, *end = NULL;
    long size = 0;
    int in_section = 0, missing, match;
    if (path == NULL || section == NULL || key == NULL)
    {
        return 0;
    }
    f = fopen(path, "rb");
    if (f != NULL)
    {
        fseek(f, 0, SEEK_END);
        size = ftell(f);
        rewind(f);
    }
    data = calloc(size + 1, 1);
    if (f != NULL)
    {
        size = (long)fread(data, 1, size, f);
        fclose(f);
    }
    /* start..end is the key's line to replace, or where a new key goes: after the section's last line. */
    for (line = data; *line != '\0'; line = next)
    {
        next = strchr(line, '\n');
        next = next != NULL ? next + 1 : line + strlen(line);
        copy = strndup(line, next - line);
        if (is_header(copy, section, &match))
        {
            in_section = match;
        }
        if (in_section && *trim(copy) != '\0')
        {
            start = end = next;
        }
        if (in_section && value_of(copy, key) != NULL)
        {
            start = line;
            free(copy);
            break;
        }
        free(copy);
    }
    f = fopen(path, "wb");
    if (f == NULL)
    {
        free(data);
        return 0;
    }
    missing = start == NULL;
    if (missing)
    {
        start = end = data + size;
    }
    fwrite(data, 1, start - data, f);
    if (value != NULL)
    {
        if (start > data && start[-1] != '\n')
        {
            fputc('\n', f);
        }
        if (missing)
        {
            fprintf(f, "[%s]\n", section);
        }
        fprintf(f, "%s=%s\n", key, value);
    }
    fputs(end, f);
    free(data);
    return fclose(f) == 0;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *buffer, int size, const char *path)
{
    FILE *f = path != NULL ? fopen(path, "rb") : NULL;
    char *line = NULL, *value;
    const char *result = def != NULL ? def : "";
    size_t cap = 0;
    int in_section = 0, match, n;
    while (f != NULL && section != NULL && key != NULL && getline(&line, &cap, f) != -1)
    {
        if (is_header(line, section, &match))
        {
            in_section = match;
        }
        else if (in_section && (value = value_of(line, key)) != NULL)
        {
            result = value;
            break;
        }
    }
    if (size <= 0)
    {
        n = 0;
    }
    else
    {
        n = (int)strlen(result);
        if (n > size - 1)
        {
            n = size - 1;
        }
        memcpy(buffer, result, n);
        buffer[n] = '\0';
    }
    free(line);
    if (f != NULL)
    {
        fclose(f);
    }
    return n;
}
