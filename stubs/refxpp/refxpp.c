/*
 * Stand-in for the refxpp native pp library: calculate_score (an accuracy in percent) and calculate_score_full (hit counts) read
 * the map at the path and rate the play through the rosu_pp stand-in, whose calls the client's own managed difficulty
 * and pp calculators answer (osu.Native.Bindings.Rosu). A map that cannot be read or converted gives 0 pp.
 */
#include <stdio.h>
#include <stdlib.h>
#include "../rosu_pp/rosu_pp.c"

typedef struct
{
    double pp;
} CalculateResult;

typedef struct
{
    uint32_t value;
    uint8_t is_some;
} Optionu32;

/* The difficulty attributes of the map at the path in the mode with the mods, or NULL. */
static void *attributes(const char *path, uint32_t mode, uint32_t mods)
{
    FILE *f = fopen(path, "rb");
    if (!f)
        return NULL;
    fseek(f, 0, SEEK_END);
    long len = ftell(f);
    fseek(f, 0, SEEK_SET);
    uint8_t *data = malloc(len);
    len = fread(data, 1, len, f);
    fclose(f);
    void *map = rosu_pp_parse(data, (int)len);
    free(data);
    if (!map)
        return NULL;
    void *attrs = rosu_pp_convert(map, (uint8_t)mode, mods) ? rosu_pp_calc_difficulty_attrs(map, mods, 0) : NULL;
    rosu_pp_free(map);
    return attrs;
}

CalculateResult calculate_score(const char *beatmapPath, uint32_t mode, uint32_t mods, uint32_t maxCombo, double accuracy,
    uint32_t missCount, Optionu32 passedObjects, int32_t lazer, uint32_t score)
{
    CalculateResult result = { 0 };
    void *attrs = attributes(beatmapPath, mode, mods);
    if (!attrs)
        return result;

    /* The objects played, of which the misses are lost and the rest of the accuracy goes to 100s. */
    uint32_t objects = passedObjects.is_some ? passedObjects.value : rosu_pp_attrs_max_combo(attrs);
    uint32_t hit = objects > missCount ? objects - missCount : 0;
    double lost = accuracy < 100 ? objects * (1 - accuracy / 100) * 1.5 : 0;
    uint32_t n100 = lost < hit ? (uint32_t)(lost + 0.5) : hit;
    uint32_t combo = maxCombo < rosu_pp_attrs_max_combo(attrs) ? maxCombo : rosu_pp_attrs_max_combo(attrs);

    result.pp = rosu_pp_calc_pp_from_attrs(attrs, mods, (uint8_t)lazer, objects, combo, hit - n100, n100, 0, missCount, 0, 0);
    rosu_pp_free_difficulty_attrs(attrs);
    return result;
}

CalculateResult calculate_score_full(const char *beatmapPath, uint32_t mode, uint32_t mods, uint32_t combo, uint32_t n300,
    uint32_t n100, uint32_t n50, uint32_t ngeki, uint32_t nkatu, uint32_t nmiss, int64_t score_id, const char *mapTitle,
    const char *mapArtist, const char *mapCreator)
{
    CalculateResult result = { 0 };
    void *attrs = attributes(beatmapPath, mode, mods);
    if (!attrs)
        return result;

    uint32_t objects = n300 + n100 + n50 + ngeki + nkatu + nmiss;
    result.pp = rosu_pp_calc_pp_from_attrs(attrs, mods, 0, objects, combo, n300, n100, n50, nmiss, nkatu, ngeki);
    rosu_pp_free_difficulty_attrs(attrs);
    return result;
}
