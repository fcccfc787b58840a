/*
 * Maps each genre name to the one genre byte held in an ID3v1 tag, so a byte read from a tag can
 * be cast straight to ID3v1Genre and a member cast back to a byte. Members are listed by name, not
 * by number, so only the assigned value counts when adding or checking one. Named values run from
 * 0 to 147, plus Unknown at 255. A byte with no named member still casts without error but prints
 * as a plain number, so Enum.IsDefined is the way to tell the two apart.
 */
using System.Runtime.InteropServices;
using System.Security;

namespace Un4seen.Bass.AddOn.Tags
{
    /// <summary>
    /// Enumeration of Genres in an ID3v1 tag
    /// </summary>
    [ComVisible(false)]
    public enum ID3v1Genre : int
    {
        /// <summary>
        /// Value 0 is also default(ID3v1Genre), so a field or array slot that was never set reads
        /// as Blues rather than Unknown.
        /// </summary>
        Blues = 0,

        /// <summary>
        /// A-capella Vocal.
        /// </summary>
        ACapella = 123,

        /// <summary>
        /// Acid Music.
        /// </summary>
        Acid = 34,

        /// <summary>
        /// Acid Jazz.
        /// </summary>
        AcidJazz = 74,

        /// <summary>
        /// Acid Punk.
        /// </summary>
        AcidPunk = 73,

        /// <summary>
        /// Accoustic Instrumental.
        /// </summary>
        Acoustic = 99,

        /// <summary>
        /// Alternative Rock.
        /// </summary>
        Alternative = 20,

        /// <summary>
        /// Alternative Rock.
        /// </summary>
        AltRock = 40,

        /// <summary>
        /// Ambient Electronic.
        /// </summary>
        Ambient = 26,

        /// <summary>
        /// Anime.
        /// </summary>
        Anime = 145,

        Avantgarde = 90,

        /// <summary>
        /// Slow Song or Ballad.
        /// </summary>
        Ballad = 116,

        /// <summary>
        /// Bass.
        /// </summary>
        Bass = 41,

        Beat = 135,

        /// <summary>
        /// Bebop.
        /// </summary>
        Bebop = 85,

        /// <summary>
        /// Swing (83) carries the doc comment Big Band, but the two are separate bytes, so only the
        /// stored value decides which one a tag holds.
        /// </summary>
        BigBand = 96,

        /// <summary>
        /// Extreme Metal.
        /// </summary>
        BlackMetal = 138,

        /// <summary>
        /// Country Regional.
        /// </summary>
        Bluegrass = 89,

        /// <summary>
        /// Bass.
        /// </summary>
        BootyBass = 107,

        BritPop = 132,

        /// <summary>
        /// Musical Tavern.
        /// </summary>
        Cabaret = 65,

        /// <summary>
        /// Kept apart from Ethnic (48), whose comment also names Celtic; a check for Celtic music
        /// has to test both values.
        /// </summary>
        Celtic = 88,

        ChamberMusic = 104,

        Chanson = 102,

        Chorus = 97,

        /// <summary>
        /// Rap.
        /// </summary>
        ChristianGangstaRap = 136,

        /// <summary>
        /// Rap-related genres sit on four unrelated bytes (Rap 15, GangstaRap 58, ChristianRap 61,
        /// ChristianGangstaRap 136), so matching the family needs each one listed.
        /// </summary>
        ChristianRap = 61,

        /// <summary>
        /// Christian genres are spread across Gospel (38), ContemporaryChristian (140) and this
        /// value, with no shared range to test.
        /// </summary>
        ChristianRock = 141,

        /// <summary>
        /// Sonata (105) is also commented Classical, yet it is a different byte from this one.
        /// </summary>
        Classical = 32,

        /// <summary>
        /// Classic Rock/ Soundtrack.
        /// </summary>
        ClassicRock = 1,

        Club = 112,

        /// <summary>
        /// House variants are House (35), EuroHouse (124) and this value; Club (112) is a separate
        /// byte again.
        /// </summary>
        ClubHouse = 128,

        /// <summary>
        /// Comedy - Quotations - Adult Oriented.
        /// </summary>
        Comedy = 57,

        ContemporaryChristian = 140,

        /// <summary>
        /// Bluegrass (89) and SouthernRock (55) carry country-style comments but are their own
        /// bytes, not ranges under this one.
        /// </summary>
        Country = 2,

        Crossover = 139,

        Cult = 56,

        /// <summary>
        /// Dance Pop / Disco.
        /// </summary>
        Dance = 3,

        /// <summary>
        /// Dance Hall.
        /// </summary>
        DanceHall = 125,

        Darkwave = 50,

        /// <summary>
        /// Metal genres are scattered: Metal 9, DeathMetal 22, HeavyMetal 137, BlackMetal 138,
        /// TrashMetal 144.
        /// </summary>
        DeathMetal = 22,

        /// <summary>
        /// Dance.
        /// </summary>
        Disco = 4,

        Dream = 54,

        /// <summary>
        /// Drum & Bass.
        /// </summary>
        DrumAndBass = 127,

        /// <summary>
        /// Not to be confused with DrumAndBass (127) or Jungle (63), whose comment also reads Drum
        /// &amp; Bass.
        /// </summary>
        DrumSolo = 122,

        Duet = 120,

        EasyListening = 98,

        /// <summary>
        /// Electronic Pop.
        /// </summary>
        Electronic = 52,

        /// <summary>
        /// Ethnic - Celtic & Medieval.
        /// </summary>
        Ethnic = 48,

        /// <summary>
        /// Uptempo - Trance (early 90s).
        /// </summary>
        Eurodance = 53,

        /// <summary>
        /// Uptempo European Electronica.
        /// </summary>
        EuroHouse = 124,

        /// <summary>
        /// Techno.
        /// </summary>
        EuroTechno = 25,

        /// <summary>
        /// Jazz.
        /// </summary>
        FastFusion = 84,

        /// <summary>
        /// Folk.
        /// </summary>
        Folk = 80,

        /// <summary>
        /// Traditional.
        /// </summary>
        Folklore = 115,

        /// <summary>
        /// Folk Rock.
        /// </summary>
        FolkRock = 81,

        /// <summary>
        /// Freestyle.
        /// </summary>
        Freestyle = 119,

        /// <summary>
        /// Funk.
        /// </summary>
        Funk = 5,

        /// <summary>
        /// A fusion of many European genres of dance music.
        /// </summary>
        Fusion = 30,

        /// <summary>
        /// Game music.
        /// </summary>
        Game = 36,

        /// <summary>
        /// Rap.
        /// </summary>
        GangstaRap = 58,

        /// <summary>
        /// Psychedelic Trance.
        /// </summary>
        Goa = 126,

        /// <summary>
        /// Christian.
        /// </summary>
        Gospel = 38,

        /// <summary>
        /// Darker / More Electronic Style.
        /// </summary>
        Gothic = 49,

        /// <summary>
        /// Gothic (49) is a separate, lower byte; the two are not grouped by value.
        /// </summary>
        GothicRock = 91,

        /// <summary>
        /// Rock.
        /// </summary>
        Grunge = 6,

        /// <summary>
        /// Extreme Rave.
        /// </summary>
        Hardcore = 129,

        /// <summary>
        /// Manic Rock.
        /// </summary>
        HardGrunge = 59,

        /// <summary>
        /// Rock.
        /// </summary>
        HardRock = 79,

        HeavyMetal = 137,

        /// <summary>
        /// Hip-hop & Rap.
        /// </summary>
        HipHop = 7,

        /// <summary>
        /// Value 35 is far from EuroHouse (124) and ClubHouse (128), so no numeric range covers all
        /// House types.
        /// </summary>
        House = 35,

        /// <summary>
        /// Comedy (57) and Satire (110) hold related content on their own bytes.
        /// </summary>
        Humour = 100,

        Indie = 131,

        /// <summary>
        /// Experimental.
        /// </summary>
        Industrial = 19,

        /// <summary>
        /// Instrumental variants are split over 33, 46, 47 and Acoustic at 99.
        /// </summary>
        Instrumental = 33,

        /// <summary>
        /// Instrumental Pop.
        /// </summary>
        InstrumentalPop = 46,

        /// <summary>
        /// Instrumental Rock.
        /// </summary>
        InstrumentalRock = 47,

        /// <summary>
        /// Modern Jazz.
        /// </summary>
        Jazz = 8,

        /// <summary>
        /// Pop / Jazz.
        /// </summary>
        JazzFunk = 29,

        /// <summary>
        /// Japanese / Pop.
        /// </summary>
        JPop = 146,

        /// <summary>
        /// Drum & Bass.
        /// </summary>
        Jungle = 63,

        /// <summary>
        /// Pan-Latin.
        /// </summary>
        Latin = 86,

        /// <summary>
        /// Downtempo.
        /// </summary>
        LoFi = 71,

        Meditative = 45,

        /// <summary>
        /// Latin Dance.
        /// </summary>
        Merengue = 142,

        /// <summary>
        /// Rock.
        /// </summary>
        Metal = 9,

        /// <summary>
        /// Theatre.
        /// </summary>
        Musical = 77,

        NationalFolk = 82,

        NativeAmerican = 64,

        Negerunk = 133,

        /// <summary>
        /// Meditative (45) is a neighbouring style with its own value.
        /// </summary>
        NewAge = 10,

        /// <summary>
        /// New Wave.
        /// </summary>
        NewWave = 66,

        /// <summary>
        /// Noisy Electronic music.
        /// </summary>
        Noise = 39,

        /// <summary>
        /// Retro (76) and Revival (87) are separate bytes from this one.
        /// </summary>
        Oldies = 11,

        /// <summary>
        /// Opera.
        /// </summary>
        Opera = 103,

        /// <summary>
        /// Other is a real genre byte inside the numbered list, whereas Unknown sits at 255, well
        /// outside it; the two are never equal.
        /// </summary>
        Other = 12,

        /// <summary>
        /// Polka.
        /// </summary>
        Polka = 75,

        PolskPunk = 134,

        /// <summary>
        /// Pop.
        /// </summary>
        Pop = 13,

        PopFolk = 53,

        PopFunk = 62,

        PornGroove = 109,

        /// <summary>
        /// Pop.
        /// </summary>
        PowerBallad = 117,

        Pranks = 23,

        Primus = 108,

        ProgressiveRock = 92,

        Psychadelic = 67,

        PsychedelicRock = 93,

        /// <summary>
        /// Punk / Metal.
        /// </summary>
        Punk = 43,

        /// <summary>
        /// Punk (43) is a different value; a punk check needs both 43 and 121.
        /// </summary>
        PunkRock = 121,

        /// <summary>
        /// Rhythm & Blues.
        /// </summary>
        RAndB = 14,

        /// <summary>
        /// Hip Hop.
        /// </summary>
        Rap = 15,

        /// <summary>
        /// Hardcore (129), commented Extreme Rave, is a separate byte from this one.
        /// </summary>
        Rave = 68,

        /// <summary>
        /// Reggae.
        /// </summary>
        Reggae = 16,

        Retro = 76,

        Revival = 87,

        RhythmicSoul = 118,

        Rock = 17,

        /// <summary>
        /// 50s Music.
        /// </summary>
        RockAndRoll = 78,

        /// <summary>
        /// Latin Dance.
        /// </summary>
        Salsa = 143,

        Samba = 114,

        /// <summary>
        /// Political / Comedy / Monologues.
        /// </summary>
        Satire = 110,

        Showtunes = 69,

        /// <summary>
        /// Dancehall / Ska.
        /// </summary>
        Ska = 21,

        SlowJam = 111,

        SlowRock = 95,

        /// <summary>
        /// Classical.
        /// </summary>
        Sonata = 105,

        /// <summary>
        /// Soul.
        /// </summary>
        Soul = 42,

        /// <summary>
        /// Sound Effects.
        /// </summary>
        SoundClip = 37,

        /// <summary>
        /// ClassicRock (1) also mentions Soundtrack in its comment, but only 24 is this member.
        /// </summary>
        Soundtrack = 24,

        /// <summary>
        /// Honkey-Tonk & Country.
        /// </summary>
        SouthernRock = 55,

        Space = 44,

        Speech = 101,

        /// <summary>
        /// Big Band.
        /// </summary>
        Swing = 83,

        SymphonicRock = 94,

        /// <summary>
        /// Orchestra.
        /// </summary>
        Symphony = 106,

        /// <summary>
        /// 147 is the highest value here apart from Unknown, so a byte from 148 to 254 has no name.
        /// </summary>
        Synthpop = 147,

        /// <summary>
        /// Latin.
        /// </summary>
        Tango = 113,

        /// <summary>
        /// Techno also appears as EuroTechno (25) and TechnoIndustrial (51).
        /// </summary>
        Techno = 18,

        TechnoIndustrial = 51,

        Terror = 130,

        Top40 = 60,

        Trailer = 70,

        /// <summary>
        /// Proper Trance.
        /// </summary>
        Trance = 31,

        /// <summary>
        /// Thrash metal.
        /// </summary>
        TrashMetal = 144,

        Tribal = 72,

        /// <summary>
        /// LoFi (71), commented Downtempo, is a separate byte.
        /// </summary>
        TripHop = 27,

        /// <summary>
        /// Unknown.
        /// </summary>
        Unknown = 255,

        /// <summary>
        /// Last member by name only; its value 28 lies in the middle of the range.
        /// </summary>
        Vocal = 28
    }
}
