/* A small native stand-in for the two KERNEL32.DLL profile calls that IniFile uses, for Mono off
   Windows (mapped by the dllmap in App.config). The INI work is done by GLib's GKeyFile. */
#include <glib.h>
#include <string.h>

static gchar *utf8(const gunichar2 *text)
{
    return text ? g_utf16_to_utf8(text, -1, NULL, NULL, NULL) : NULL;
}

/* INI comments start with ';', GKeyFile's with '#'. */
static void swap(gchar *text, gchar from, gchar to)
{
    gchar *at;
    for (at = text; *at; at++)
        if (*at == from && (at == text || at[-1] == '\n'))
            *at = to;
}

/* A missing file loads as empty; *loaded is FALSE only for a file GKeyFile can't read. */
static GKeyFile *load(const gunichar2 *file, gchar **path, gboolean *loaded)
{
    GKeyFile *keys = g_key_file_new();
    gchar *text = NULL;
    gsize length = 0;
    *path = g_strdelimit(utf8(file), "\\", '/');
    *loaded = TRUE;
    if (g_file_get_contents(*path, &text, &length, NULL))
    {
        swap(text, ';', '#');
        *loaded = g_key_file_load_from_data(keys, text, length, G_KEY_FILE_KEEP_COMMENTS, NULL);
    }
    g_free(text);
    return keys;
}

/* Copies text to ret + at, cut to end before ret + size - 1, ends it with a null and returns
   where that null stands. */
static int put(gunichar2 *ret, int size, int at, const gchar *text)
{
    glong count = 0;
    gunichar2 *wide = g_utf8_to_utf16(text, -1, NULL, &count, NULL);
    if (count > size - 1 - at)
        count = size - 1 - at;
    if (count > 0)
        memcpy(ret + at, wide, count * sizeof(gunichar2));
    ret[at + count] = 0;
    g_free(wide);
    return at + count;
}

int GetPrivateProfileStringW(const gunichar2 *app, const gunichar2 *key, const gunichar2 *def,
    gunichar2 *ret, int size, const gunichar2 *file)
{
    gchar *path, *section = utf8(app), *name = utf8(key), *value = NULL, **names = NULL;
    gboolean loaded;
    GKeyFile *keys = load(file, &path, &loaded);
    int at = 0, i;
    if (!section)
        names = g_key_file_get_groups(keys, NULL);
    else if (!name)
        names = g_key_file_get_keys(keys, section, NULL, NULL);
    else
    {
        value = g_key_file_get_value(keys, section, name, NULL);
        if (!value)
            value = def ? utf8(def) : g_strdup("");
        at = put(ret, size, 0, value);
    }
    if (!section || !name)
    {
        /* Each name is ended by a null, and one more null follows the last. */
        for (i = 0; names && names[i] && at < size - 1; i++)
            at = put(ret, size - 1, at, names[i]) + 1;
        ret[at] = 0;
    }
    g_strfreev(names);
    g_free(value);
    g_free(name);
    g_free(section);
    g_free(path);
    g_key_file_free(keys);
    return at;
}

int WritePrivateProfileStringW(const gunichar2 *app, const gunichar2 *key, const gunichar2 *text,
    const gunichar2 *file)
{
    gchar *path, *section = utf8(app), *name = utf8(key), *value = utf8(text), *data = NULL;
    gboolean saved;
    GKeyFile *keys = load(file, &path, &saved);
    if (saved)
    {
        g_key_file_set_value(keys, section, name, value);
        data = g_key_file_to_data(keys, NULL, NULL);
        swap(data, '#', ';');
        saved = g_file_set_contents(path, data, -1, NULL);
    }
    g_free(data);
    g_free(value);
    g_free(name);
    g_free(section);
    g_free(path);
    g_key_file_free(keys);
    return saved;
}
