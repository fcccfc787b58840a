/*
 * Exposes embedded images and sound data as static read-only properties, each bound to one fixed
 * string key. Every getter takes the same path: it passes its key and the shared resourceCulture
 * value to ResourceManager.GetObject, then casts the returned object to Bitmap or to byte[] before
 * handing it back. Nothing is cached, so every read repeats the lookup, and the properties can be
 * read in any order or not at all. The getters share only ResourceManager and resourceCulture, so
 * a change to either affects every property at once.
 */
namespace mellerio {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class ResourceStore {
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap mania_note1L_0 {
            get {
                // The string literal, not the property name, selects the entry. Renaming this
                // property leaves the lookup untouched, while editing the literal changes which
                // stored image comes back.
                object obj = ResourceManager.GetObject("mania_note1L_0", resourceCulture);
                // This is a C# reference conversion: a null result passes through as null, and a
                // stored object of any other type throws InvalidCastException here.
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap mania_note1L_1 {
            get {
                // Second of the six note1L keys numbered 0 to 5. Each number is a separate entry,
                // so reading all six performs six independent lookups.
                object obj = ResourceManager.GetObject("mania_note1L_1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap mania_note1L_2 {
            // Like every getter in this class, it keeps no field for the result, so two reads of
            // this property call GetObject twice.
            get {
                object obj = ResourceManager.GetObject("mania_note1L_2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap mania_note1L_3 {
            get {
                // Fourth frame key of the note1L series. The numeric suffix exists only inside the
                // literal, and nothing here computes or checks it.
                object obj = ResourceManager.GetObject("mania_note1L_3", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap mania_note1L_4 {
            get {
                // The key ends in _4. A caller stepping through frames must pick this property by
                // name, because the class offers no indexed accessor that takes a frame number.
                object obj = ResourceManager.GetObject("mania_note1L_4", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap mania_note1L_5 {
            get {
                object obj = ResourceManager.GetObject("mania_note1L_5", resourceCulture);
                // Last of the six note1L keys. A frame index of 6 has no matching property, so a
                // caller cycling frames must wrap from 5 back to 0 itself.
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap mania_note2 {
            get {
                // The unsuffixed note2 key is separate from the H key and the numbered L keys that
                // follow, and each of those three groups is fetched by its own lookup.
                object obj = ResourceManager.GetObject("mania_note2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap mania_note2H {
            get {
                // This key adds only the letter H to the note2 key, so mania_note2 and
                // mania_note2H are distinct entries and neither is derived from the other in code.
                object obj = ResourceManager.GetObject("mania_note2H", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap mania_note2L_0 {
            get {
                // Starts the note2L series at 0. With note1L and noteSL this makes 3 series of 6
                // numbered keys, 18 frame properties in all.
                object obj = ResourceManager.GetObject("mania_note2L_0", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap mania_note2L_1 {
            // resourceCulture is read each time this runs, so if that value differs between two
            // reads, the two reads look up under different cultures.
            get {
                object obj = ResourceManager.GetObject("mania_note2L_1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap mania_note2L_2 {
            get {
                // Third note2L frame. The literal has to stay in step with the property name,
                // because a mistyped key would make this property return whatever the lookup
                // yields for the wrong name.
                object obj = ResourceManager.GetObject("mania_note2L_2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap mania_note2L_3 {
            get {
                object obj = ResourceManager.GetObject("mania_note2L_3", resourceCulture);
                // The return type is Bitmap, so callers reach image members such as Width and
                // Height without a cast of their own, but only when the stored entry really is a
                // Bitmap.
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap mania_note2L_4 {
            get {
                // Fifth note2L key, suffix _4, counting from _0. The numbering is zero-based, so
                // this series of six ends at _5 and not _6.
                object obj = ResourceManager.GetObject("mania_note2L_4", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap mania_note2L_5 {
            get {
                object obj = ResourceManager.GetObject("mania_note2L_5", resourceCulture);
                // The result goes straight to the caller and this class holds no reference to it,
                // so nothing here ever disposes the Bitmap.
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap mania_noteS {
            get {
                // The S note key stands alone, like mania_note2, and shares no lookup with the SH
                // and SL keys below it.
                object obj = ResourceManager.GetObject("mania_noteS", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap mania_noteSH {
            get {
                // SH key for the S note group, following the same pattern as mania_note2H. The two
                // are looked up independently even though their names match in form.
                object obj = ResourceManager.GetObject("mania_noteSH", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap mania_noteSL_0 {
            get {
                // First of six SL frame keys. As in the other two series, the frame number lives
                // only inside the string literal.
                object obj = ResourceManager.GetObject("mania_noteSL_0", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap mania_noteSL_1 {
            get {
                // Second SL frame. Reading _0 and then _1 performs two lookups, since no result is
                // kept between calls.
                object obj = ResourceManager.GetObject("mania_noteSL_1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap mania_noteSL_2 {
            // The property is static and internal, so code anywhere in the same assembly can read
            // it without an instance, and code outside the assembly cannot see it.
            get {
                object obj = ResourceManager.GetObject("mania_noteSL_2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap mania_noteSL_3 {
            get {
                // Fourth SL key. All three numbered series use the same suffixes, so one frame
                // number n selects mania_note1L_n, mania_note2L_n and mania_noteSL_n alike.
                object obj = ResourceManager.GetObject("mania_noteSL_3", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap mania_noteSL_4 {
            get {
                // Suffix _4 makes this the fifth of six SL keys. A caller that maps an integer
                // frame onto these properties must keep that integer within 0 to 5.
                object obj = ResourceManager.GetObject("mania_noteSL_4", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap mania_noteSL_5 {
            get {
                object obj = ResourceManager.GetObject("mania_noteSL_5", resourceCulture);
                // A null here can only come from GetObject yielding null, because casting a
                // non-null object either succeeds or throws and never produces null.
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap mania_stage_hint {
            get {
                // The stage keys share the mania_stage_ prefix. Hint, left, light and right are
                // each fetched separately, so a full set takes four lookups.
                object obj = ResourceManager.GetObject("mania_stage_hint", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap mania_stage_left {
            get {
                // Left and right stage images use two distinct keys, and nothing in this code
                // mirrors one image to produce the other.
                object obj = ResourceManager.GetObject("mania_stage_left", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap mania_stage_light {
            get {
                // Like its siblings, this repeats the lookup on every read. A caller drawing each
                // frame pays for a lookup per frame unless it stores the Bitmap itself.
                object obj = ResourceManager.GetObject("mania_stage_light", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap mania_stage_right {
            get {
                object obj = ResourceManager.GetObject("mania_stage_right", resourceCulture);
                // If a non-image entry is stored under this key, the cast throws
                // InvalidCastException at the moment the property is read, not when the class is
                // first used.
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap masking_border {
            get {
                // masking_border and masking_border_2x are independent keys, and this getter never
                // falls back to the other one when its own entry yields nothing.
                object obj = ResourceManager.GetObject("masking_border", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap masking_border_2x {
            get {
                // The _2x key is a separate entry. The caller chooses between it and
                // masking_border, since no code here picks a variant.
                object obj = ResourceManager.GetObject("masking_border_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] match_confirm {
            get {
                // Unlike the images, the match_ sound entries are cast to byte[], so the caller
                // receives raw bytes and has to decode them itself.
                object obj = ResourceManager.GetObject("match_confirm", resourceCulture);
                // A Stream or string stored under this key would fail the byte[] cast with
                // InvalidCastException, while an empty array passes through with Length 0.
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] match_join {
            // The array reference comes back exactly as GetObject produced it. Whether repeated
            // reads share one array is decided there, so a caller that changes bytes in place
            // should work on its own copy.
            get {
                // The match_join sound entry is read by its own lookup and shares no buffer
                // handling with the other five match_ getters.
                object obj = ResourceManager.GetObject("match_join", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] match_leave {
            get {
                // match_leave is a separate key. Reading the six match_ properties one after
                // another costs six lookups.
                object obj = ResourceManager.GetObject("match_leave", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] match_notready {
            get {
                // match_notready and match_ready differ only by the prefix "not". A typo that
                // drops it would quietly fetch the other sound without any error.
                object obj = ResourceManager.GetObject("match_notready", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] match_ready {
            get {
                // This key is read like the other byte[] getters, with no length or format check
                // on what comes back.
                object obj = ResourceManager.GetObject("match_ready", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] match_start {
            get {
                // Last of the six match_ sound keys. Each of the six does one lookup and one
                // byte[] cast.
                object obj = ResourceManager.GetObject("match_start", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap matchsetup_background {
            get {
                // matchsetup_background and matchsetup_background2 are distinct keys. The trailing
                // 2 is just part of the literal and does not follow the _2x suffix used elsewhere.
                object obj = ResourceManager.GetObject("matchsetup_background", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap matchsetup_background2 {
            get {
                object obj = ResourceManager.GetObject("matchsetup_background2", resourceCulture);
                // The image is returned with no resizing or copying in this code, so any scaling
                // is left to the caller.
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_admin {
            get {
                // The menu_admin key. Its _2x partner below is a separate entry reached by a
                // separate lookup.
                object obj = ResourceManager.GetObject("menu_admin", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_admin_2x {
            get {
                // Reading both menu_admin and menu_admin_2x costs two GetObject calls, because
                // neither getter shares a result with the other.
                object obj = ResourceManager.GetObject("menu_admin_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_back {
            get {
                // menu_back is distinct from menu_button_back and menu1_button_back further down.
                // These are three different keys even though they share the word back.
                object obj = ResourceManager.GetObject("menu_back", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_back_2x {
            get {
                // The _2x partner of menu_back. Like every _2x getter, it has no fallback to the
                // base key.
                object obj = ResourceManager.GetObject("menu_back_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_background {
            get {
                // menu_background and menu_item_background are separate keys, and neither getter
                // reads the other's entry.
                object obj = ResourceManager.GetObject("menu_background", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_background_2x {
            get {
                // The base and _2x background entries are looked up independently, so replacing
                // one stored image never changes what the other property returns.
                object obj = ResourceManager.GetObject("menu_background_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_bat {
            get {
                // The menu_bat key. As with the other single-word menu keys, the property returns
                // whatever the lookup yields, cast to Bitmap.
                object obj = ResourceManager.GetObject("menu_bat", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_bat_2x {
            get {
                // The _2x pair of menu_bat. The caller decides which of the two to read, because
                // no size logic exists here.
                object obj = ResourceManager.GetObject("menu_bat_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_beachball {
            get {
                // The menu_beachball key, looked up again on every access.
                object obj = ResourceManager.GetObject("menu_beachball", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_beachball_2x {
            get {
                // The _2x form of menu_beachball. A null here says nothing about the base key,
                // because the two are separate lookups.
                object obj = ResourceManager.GetObject("menu_beachball_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_button_back {
            get {
                // First of four back-button keys: base, _2x, _over and _over_2x, which gives one
                // button four independent entries.
                object obj = ResourceManager.GetObject("menu_button_back", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_button_back_2x {
            get {
                // The _2x back-button key. Picking this over the base key is the caller's choice,
                // since the class has no scale parameter.
                object obj = ResourceManager.GetObject("menu_button_back_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_button_back_over {
            get {
                // The _over key for the back button. No code here switches between it and the base
                // image, so the caller reads whichever state it needs.
                object obj = ResourceManager.GetObject("menu_button_back_over", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_button_back_over_2x {
            get {
                // Combining both suffixes gives the fourth back-button key. With two independent
                // suffix choices, a group needs 2 × 2 = 4 properties.
                object obj = ResourceManager.GetObject("menu_button_back_over_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_button_background {
            get {
                // menu_button_background comes as a base key and a _2x key only, so loading the
                // pair takes two lookups.
                object obj = ResourceManager.GetObject("menu_button_background", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_button_background_2x {
            get {
                // The _2x partner of menu_button_background. The literal must keep the exact _2x
                // suffix to reach its entry, since nothing here appends it.
                object obj = ResourceManager.GetObject("menu_button_background_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_button_edit {
            get {
                // Start of the edit-button group of four keys, where each state and size is one
                // lookup.
                object obj = ResourceManager.GetObject("menu_button_edit", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_button_edit_2x {
            get {
                // The edit button's _2x key. A caller that needs both sizes makes two reads.
                object obj = ResourceManager.GetObject("menu_button_edit_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_button_edit_over {
            get {
                // The edit button's _over key. The base key is never consulted when this one
                // yields null.
                object obj = ResourceManager.GetObject("menu_button_edit_over", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_button_edit_over_2x {
            get {
                // The edit button's _over_2x key, last of its group of four.
                object obj = ResourceManager.GetObject("menu_button_edit_over_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_button_exit {
            get {
                // The exit button's base key. The exit group follows the same four-key pattern as
                // back and edit.
                object obj = ResourceManager.GetObject("menu_button_exit", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_button_exit_2x {
            get {
                // The exit button's _2x key. As with every getter, the culture used is whatever
                // resourceCulture holds at the moment of reading.
                object obj = ResourceManager.GetObject("menu_button_exit_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_button_exit_over {
            get {
                // The exit button's _over key. Switching between this and the base image happens
                // only in calling code.
                object obj = ResourceManager.GetObject("menu_button_exit_over", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_button_exit_over_2x {
            get {
                // The exit button's _over_2x key. All four exit entries can be read in any order,
                // because none depends on another.
                object obj = ResourceManager.GetObject("menu_button_exit_over_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_button_freeplay {
            get {
                // The freeplay button's base key, first of its four-key group.
                object obj = ResourceManager.GetObject("menu_button_freeplay", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_button_freeplay_2x {
            get {
                // The freeplay _2x key. The literal has to match the stored name exactly for this
                // entry to be found.
                object obj = ResourceManager.GetObject("menu_button_freeplay_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_button_freeplay_over {
            get {
                // The freeplay _over key. It returns a Bitmap only when the stored entry is one,
                // and otherwise the cast throws.
                object obj = ResourceManager.GetObject("menu_button_freeplay_over", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_button_freeplay_over_2x {
            get {
                // The freeplay _over_2x key. Together with its three siblings, loading every
                // freeplay image once takes four lookups.
                object obj = ResourceManager.GetObject("menu_button_freeplay_over_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_button_item {
            get {
                // menu_button_item comes with base, _2x and _left forms instead of _over forms,
                // and each of these is its own key.
                object obj = ResourceManager.GetObject("menu_button_item", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_button_item_2x {
            get {
                // The _2x form of menu_button_item, looked up independently of the base key.
                object obj = ResourceManager.GetObject("menu_button_item_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_button_item_left {
            get {
                // The _left variant of the item button is a distinct entry, not a copy of
                // menu_button_item mirrored in code.
                object obj = ResourceManager.GetObject("menu_button_item_left", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_button_item_left_2x {
            get {
                // _left_2x combines two suffixes, the same way _over_2x does for the other
                // buttons, so the item group also has four keys.
                object obj = ResourceManager.GetObject("menu_button_item_left_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_button_multiplayer {
            get {
                // The multiplayer button's base key, first of four like the back, edit, exit and
                // freeplay groups.
                object obj = ResourceManager.GetObject("menu_button_multiplayer", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_button_multiplayer_2x {
            get {
                // The multiplayer _2x key. Reading it does not load or check the base entry.
                object obj = ResourceManager.GetObject("menu_button_multiplayer_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_button_multiplayer_over {
            get {
                // The multiplayer _over key, which calling code has to choose explicitly.
                object obj = ResourceManager.GetObject("menu_button_multiplayer_over", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_button_multiplayer_over_2x {
            get {
                // The multiplayer _over_2x key, completing that group's four lookups.
                object obj = ResourceManager.GetObject("menu_button_multiplayer_over_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_button_options {
            get {
                // The options button group begins here with the same four suffixes.
                object obj = ResourceManager.GetObject("menu_button_options", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_button_options_2x {
            get {
                // The options _2x key. Dropping the suffix from the literal would make this
                // property return the base image instead.
                object obj = ResourceManager.GetObject("menu_button_options_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_button_options_over {
            get {
                // The options _over key. Like every getter in the class, it holds no state of its
                // own between reads.
                object obj = ResourceManager.GetObject("menu_button_options_over", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_button_options_over_2x {
            get {
                // The options _over_2x key, last of the options group.
                object obj = ResourceManager.GetObject("menu_button_options_over_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_button_play {
            get {
                // The play button's base key. The play group again has four keys: base, _2x, _over
                // and _over_2x.
                object obj = ResourceManager.GetObject("menu_button_play", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_button_play_2x {
            // Each read of a play-button property runs this same lookup-then-cast path, so drawing
            // the hover state at the _2x size means one read of menu_button_play_over_2x.
            get {
                // The play _2x key, resolved without touching the base entry.
                object obj = ResourceManager.GetObject("menu_button_play_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_button_play_over {
            get {
                // The play _over key. The hover choice is made by the caller, not by this class.
                object obj = ResourceManager.GetObject("menu_button_play_over", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_button_play_over_2x {
            get {
                // The play _over_2x key, fourth of the play group.
                object obj = ResourceManager.GetObject("menu_button_play_over_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_button_special {
            get {
                // The special button's base key, starting the last of the menu_button_ groups of
                // four.
                object obj = ResourceManager.GetObject("menu_button_special", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_button_special_2x {
            get {
                // The special _2x key, looked up separately from its base.
                object obj = ResourceManager.GetObject("menu_button_special_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_button_special_over {
            get {
                // The special _over key. A stored entry of the wrong type would surface here as
                // InvalidCastException.
                object obj = ResourceManager.GetObject("menu_button_special_over", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_button_special_over_2x {
            get {
                // The special _over_2x key. Across the seven four-key menu_button_ groups there
                // are 7 × 4 = 28 properties.
                object obj = ResourceManager.GetObject("menu_button_special_over_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_connection {
            get {
                // The menu_connection key. Its _2x partner follows as an independent entry.
                object obj = ResourceManager.GetObject("menu_connection", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_connection_2x {
            get {
                // The _2x form of menu_connection, again with no fallback between the two.
                object obj = ResourceManager.GetObject("menu_connection_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_copyright {
            get {
                object obj = ResourceManager.GetObject("menu_copyright", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_copyright_2x {
            get {
                object obj = ResourceManager.GetObject("menu_copyright_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_copyright2008_march {
            get {
                object obj = ResourceManager.GetObject("menu_copyright2008_march", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_copyright2008_march_2x {
            get {
                // The _2x partner of the key above, reached by its own lookup.
                object obj = ResourceManager.GetObject("menu_copyright2008_march_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_copyright2022_ramadan {
            get {
                object obj = ResourceManager.GetObject("menu_copyright2022_ramadan", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_copyright2022_ramadan_2x {
            get {
                // The _2x partner of the key above. Like the others, it does not reuse the base
                // lookup.
                object obj = ResourceManager.GetObject("menu_copyright2022_ramadan_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_copyright2023_atoka {
            get {
                object obj = ResourceManager.GetObject("menu_copyright2023_atoka", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_copyright2023_atoka_2x {
            get {
                // The _2x partner of the key above.
                object obj = ResourceManager.GetObject("menu_copyright2023_atoka_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_copyright2024_atrias {
            get {
                object obj = ResourceManager.GetObject("menu_copyright2024_atrias", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_copyright2024_atrias_2x {
            get {
                // The _2x partner of the key above.
                object obj = ResourceManager.GetObject("menu_copyright2024_atrias_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_copyright2024_zallevan {
            get {
                object obj = ResourceManager.GetObject("menu_copyright2024_zallevan", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_copyright2024_zallevan_2x {
            get {
                // The _2x partner of the key above.
                object obj = ResourceManager.GetObject("menu_copyright2024_zallevan_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_copyright2025 {
            get {
                object obj = ResourceManager.GetObject("menu_copyright2025", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_copyright2025_2x {
            get {
                // The _2x form of the key above, which returns null only if GetObject yields null
                // for this name.
                object obj = ResourceManager.GetObject("menu_copyright2025_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_copyright2025_digital {
            get {
                object obj = ResourceManager.GetObject("menu_copyright2025_digital", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_copyright2025_digital_2x {
            get {
                // The _2x form of the digital variant above.
                object obj = ResourceManager.GetObject("menu_copyright2025_digital_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_copyright2025_unstable {
            get {
                object obj = ResourceManager.GetObject("menu_copyright2025_unstable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_copyright2025_unstable_2x {
            get {
                // The _2x form of the unstable variant above.
                object obj = ResourceManager.GetObject("menu_copyright2025_unstable_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_copyright2026_unstable {
            get {
                object obj = ResourceManager.GetObject("menu_copyright2026_unstable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_copyright2026_unstable_2x {
            get {
                // The _2x form of the unstable variant above.
                object obj = ResourceManager.GetObject("menu_copyright2026_unstable_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_copyright2026_digital {
            get {
                object obj = ResourceManager.GetObject("menu_copyright2026_digital", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_copyright2026_digital_2x {
            get {
                object obj = ResourceManager.GetObject("menu_copyright2026_digital_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_flash {
            // menu_flash and its _2x partner follow the same single-lookup getter path as every
            // other image here.
            get {
                // The menu_flash key, looked up on each access with the current resourceCulture.
                object obj = ResourceManager.GetObject("menu_flash", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_flash_2x {
            get {
                // The _2x form of menu_flash.
                object obj = ResourceManager.GetObject("menu_flash_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_gmt {
            get {
                // The menu_gmt key, taken as it stands. The property only resolves that literal.
                object obj = ResourceManager.GetObject("menu_gmt", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_gmt_2x {
            get {
                // The _2x form of menu_gmt.
                object obj = ResourceManager.GetObject("menu_gmt_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_hexis_background_block {
            get {
                // The menu_hexis_background_block key. The name is long, so any mismatch between
                // it and the stored name goes unnoticed until the property is read.
                object obj = ResourceManager.GetObject("menu_hexis_background_block", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_hexis_background_block_2x {
            get {
                // The _2x form of the key above.
                object obj = ResourceManager.GetObject("menu_hexis_background_block_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_item_background {
            get {
                // menu_item_background differs from the menu_item_bg keys below. These are two
                // spellings for two separate entries.
                object obj = ResourceManager.GetObject("menu_item_background", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_item_bg {
            get {
                // menu_item_bg is the base of a group of three keys: base, _2x and _gray.
                object obj = ResourceManager.GetObject("menu_item_bg", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_item_bg_2x {
            get {
                // The _2x form of menu_item_bg.
                object obj = ResourceManager.GetObject("menu_item_bg_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_item_bg_gray {
            get {
                // _gray is a third stored entry, not a tint applied in code. The Bitmap comes back
                // exactly as the lookup returns it.
                object obj = ResourceManager.GetObject("menu_item_bg_gray", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_nat {
            get {
                // The menu_nat key, taken as it stands.
                object obj = ResourceManager.GetObject("menu_nat", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_nat_2x {
            get {
                // The _2x form of menu_nat.
                object obj = ResourceManager.GetObject("menu_nat_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_np {
            get {
                // menu_np has a single key and no _2x partner among these properties.
                object obj = ResourceManager.GetObject("menu_np", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_osu {
            get {
                // The menu_osu key, which is the base of a group that adds _2x, _glow, _glow_2x
                // and _shockwave entries.
                object obj = ResourceManager.GetObject("menu_osu", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_osu_2x {
            get {
                // The _2x form of menu_osu.
                object obj = ResourceManager.GetObject("menu_osu_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_osu_glow {
            get {
                // The _glow key is an entry of its own. No glow effect is produced in this code.
                object obj = ResourceManager.GetObject("menu_osu_glow", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_osu_glow_2x {
            get {
                // The _2x form of the glow key.
                object obj = ResourceManager.GetObject("menu_osu_glow_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_osu_shockwave {
            get {
                // The _shockwave key, which stands without a _2x partner in this group.
                object obj = ResourceManager.GetObject("menu_osu_shockwave", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_osudirect {
            get {
                // The menu_osudirect key, the base of two four-key families: the plain one and the
                // one with the _zallevan suffix.
                object obj = ResourceManager.GetObject("menu_osudirect", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_osudirect_2x {
            get {
                // The _2x form of menu_osudirect.
                object obj = ResourceManager.GetObject("menu_osudirect_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_osudirect_zallevan {
            get {
                // _zallevan is an extra segment of the literal, so menu_osudirect_zallevan is distinct from
                // menu_osudirect.
                object obj = ResourceManager.GetObject("menu_osudirect_zallevan", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_osudirect_zallevan_2x {
            get {
                // The _2x form of the _zallevan key.
                object obj = ResourceManager.GetObject("menu_osudirect_zallevan_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_osudirect_zallevan_over {
            get {
                // The _over form of the _zallevan key, chosen by the caller.
                object obj = ResourceManager.GetObject("menu_osudirect_zallevan_over", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_osudirect_zallevan_over_2x {
            get {
                // _zallevan_over_2x stacks three suffixes. Each combination needs its own property
                // because keys are fixed literals.
                object obj = ResourceManager.GetObject("menu_osudirect_zallevan_over_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_osudirect_over {
            get {
                // The _over form of the plain menu_osudirect key.
                object obj = ResourceManager.GetObject("menu_osudirect_over", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_osudirect_over_2x {
            get {
                // The _over_2x form of menu_osudirect, which makes 4 + 4 = 8 properties for the
                // two families.
                object obj = ResourceManager.GetObject("menu_osudirect_over_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_snow_halloween {
            get {
                // The menu_snow_halloween key, a separate entry from the other menu_snow_ key
                // below.
                object obj = ResourceManager.GetObject("menu_snow_halloween", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_snow_halloween_2x {
            get {
                // The _2x form of the key above.
                object obj = ResourceManager.GetObject("menu_snow_halloween_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_snow_galdarex {
            get {
                // A second menu_snow_ key. Which snow image is used is decided outside this class.
                object obj = ResourceManager.GetObject("menu_snow_galdarex", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_snow_galdarex_2x {
            get {
                // The _2x form of the key above.
                object obj = ResourceManager.GetObject("menu_snow_galdarex_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_subscriber {
            get {
                // The menu_subscriber key, read on every access with no caching.
                object obj = ResourceManager.GetObject("menu_subscriber", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_subscriber_2x {
            get {
                // The _2x form of menu_subscriber.
                object obj = ResourceManager.GetObject("menu_subscriber_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_tmg {
            get {
                // The menu_tmg key, taken as it stands.
                object obj = ResourceManager.GetObject("menu_tmg", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_tmg_2x {
            get {
                // The _2x form of menu_tmg.
                object obj = ResourceManager.GetObject("menu_tmg_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_vis {
            get {
                // menu_vis and menu_vis2019 are separate keys. The digits are part of the literal
                // and are not parsed.
                object obj = ResourceManager.GetObject("menu_vis", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_vis_2x {
            get {
                // The _2x form of menu_vis.
                object obj = ResourceManager.GetObject("menu_vis_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_vis2019 {
            get {
                // The numbered vis key, which is independent of menu_vis.
                object obj = ResourceManager.GetObject("menu_vis2019", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_vis2019_2x {
            get {
                // The _2x form of the numbered vis key.
                object obj = ResourceManager.GetObject("menu_vis2019_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu1_button_back {
            // The menu1_ keys parallel the menu_button_ groups but are different literals, so
            // changing one set of images never affects the other.
            get {
                // The menu1 back button's base key, first of four like the menu_button_back group.
                object obj = ResourceManager.GetObject("menu1_button_back", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu1_button_back_2x {
            get {
                // The menu1 back _2x key.
                object obj = ResourceManager.GetObject("menu1_button_back_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu1_button_back_over {
            get {
                // The menu1 back _over key, separate from menu_button_back_over.
                object obj = ResourceManager.GetObject("menu1_button_back_over", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu1_button_back_over_2x {
            get {
                // The menu1 back _over_2x key.
                object obj = ResourceManager.GetObject("menu1_button_back_over_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu1_button_edit {
            get {
                // The menu1 edit button's base key.
                object obj = ResourceManager.GetObject("menu1_button_edit", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu1_button_edit_2x {
            get {
                // The menu1 edit _2x key.
                object obj = ResourceManager.GetObject("menu1_button_edit_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu1_button_edit_over {
            get {
                // The menu1 edit _over key.
                object obj = ResourceManager.GetObject("menu1_button_edit_over", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu1_button_edit_over_2x {
            get {
                // The menu1 edit _over_2x key, completing its four lookups.
                object obj = ResourceManager.GetObject("menu1_button_edit_over_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu1_button_exit {
            get {
                // The menu1 exit button's base key.
                object obj = ResourceManager.GetObject("menu1_button_exit", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu1_button_exit_2x {
            get {
                // The menu1 exit _2x key.
                object obj = ResourceManager.GetObject("menu1_button_exit_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu1_button_exit_over {
            get {
                // The menu1 exit _over key, whose hover choice is left to the caller as elsewhere.
                object obj = ResourceManager.GetObject("menu1_button_exit_over", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu1_button_exit_over_2x {
            get {
                // The menu1 exit _over_2x key.
                object obj = ResourceManager.GetObject("menu1_button_exit_over_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu1_button_freeplay {
            get {
                // The menu1 freeplay button's base key, distinct from menu_button_freeplay. Like
                // every getter here, it performs one lookup per read.
                object obj = ResourceManager.GetObject("menu1_button_freeplay", resourceCulture);
                // As everywhere in this class, a null result passes through unchanged and a
                // non-Bitmap entry throws InvalidCastException at this cast.
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
