/*
 * Stand-in for the rosu_pp native library: its exported functions hand each call on, through the Mono
 * runtime the client runs in, to osu.Native.Bindings.Rosu in the client, which reads the map and rates
 * it with the client's own managed difficulty and pp calculators. Handles are the ids Rosu gives out.
 */
#include <dlfcn.h>
#include <stdint.h>
#include <stddef.h>

typedef struct
{
    uint32_t maxCombo;
    double pp100;
    double pp98;
    double pp95;
} RosuPPSummary;

static void *(*assembly_name_new)(const char *);
static void *(*assembly_loaded)(void *);
static void *(*assembly_get_image)(void *);
static void *(*class_from_name)(void *, const char *, const char *);
static void *(*class_get_method_from_name)(void *, const char *, int);
static void *(*runtime_invoke)(void *, void *, void **, void **);
static void *(*object_unbox)(void *);
static void *rosu;

static void *method(const char *name, int argc)
{
    if (!rosu)
    {
        assembly_name_new = dlsym(RTLD_DEFAULT, "mono_assembly_name_new");
        assembly_loaded = dlsym(RTLD_DEFAULT, "mono_assembly_loaded");
        assembly_get_image = dlsym(RTLD_DEFAULT, "mono_assembly_get_image");
        class_from_name = dlsym(RTLD_DEFAULT, "mono_class_from_name");
        class_get_method_from_name = dlsym(RTLD_DEFAULT, "mono_class_get_method_from_name");
        runtime_invoke = dlsym(RTLD_DEFAULT, "mono_runtime_invoke");
        object_unbox = dlsym(RTLD_DEFAULT, "mono_object_unbox");
        if (!assembly_name_new || !assembly_loaded || !runtime_invoke)
            return NULL;

        void *assembly = assembly_loaded(assembly_name_new("osu"));
        if (!assembly)
            return NULL;
        rosu = class_from_name(assembly_get_image(assembly), "osu.Native.Bindings", "Rosu");
        if (!rosu)
            return NULL;
    }
    return class_get_method_from_name(rosu, name, argc);
}

/* Calls Rosu.name with the arguments; the unboxed result, or NULL when the call failed. */
static void *call(const char *name, int argc, void **args)
{
    void *m = method(name, argc);
    if (!m)
        return NULL;
    void *exception = NULL;
    void *result = runtime_invoke(m, NULL, args, &exception);
    if (exception || !result)
        return NULL;
    return object_unbox(result);
}

void *rosu_pp_parse(uint8_t *data, int len)
{
    void *args[] = { &data, &len };
    void **r = call("Parse", 2, args);
    return r ? *r : NULL;
}

void rosu_pp_free(void *map)
{
    void *args[] = { &map };
    call("Free", 1, args);
}

uint8_t rosu_pp_convert(void *map, uint8_t mode, uint32_t mods)
{
    void *args[] = { &map, &mode, &mods };
    uint8_t *r = call("Convert", 3, args);
    return r ? *r : 0;
}

double rosu_pp_get_stars(void *map, uint32_t mods)
{
    void *args[] = { &map, &mods };
    double *r = call("GetStars", 2, args);
    return r ? *r : 0;
}

void rosu_pp_get_pp_summary(void *map, uint32_t mods, RosuPPSummary *summary)
{
    void *args[] = { &map, &mods, &summary };
    call("GetPPSummary", 3, args);
}

void *rosu_pp_calc_difficulty_attrs(void *map, uint32_t mods, uint8_t lazer)
{
    void *args[] = { &map, &mods, &lazer };
    void **r = call("CalcDifficultyAttrs", 3, args);
    return r ? *r : NULL;
}

void rosu_pp_free_difficulty_attrs(void *attrs)
{
    void *args[] = { &attrs };
    call("Free", 1, args);
}

uint32_t rosu_pp_attrs_max_combo(void *attrs)
{
    void *args[] = { &attrs };
    uint32_t *r = call("AttrsMaxCombo", 1, args);
    return r ? *r : 0;
}

double rosu_pp_calc_pp_from_attrs(void *attrs, uint32_t mods, uint8_t lazer, uint32_t passed, uint32_t combo,
    uint32_t n300, uint32_t n100, uint32_t n50, uint32_t nMiss, uint32_t nKatu, uint32_t nGeki)
{
    void *args[] = { &attrs, &mods, &lazer, &passed, &combo, &n300, &n100, &n50, &nMiss, &nKatu, &nGeki };
    double *r = call("CalcPPFromAttrs", 11, args);
    return r ? *r : 0;
}
