/*
 * Exposes each embedded asset as a read-only static property. Its getter asks ResourceManager for
 * one entry by a string key and casts the result to a fixed type, either Bitmap or byte[]. Every
 * getter passes the same resourceCulture and stores nothing, so one culture setting governs all
 * lookups and each read repeats the lookup. Most images come in pairs whose keys differ only by a
 * trailing _2x. The two keys are independent entries, and nothing here chooses between them or
 * falls back from one to the other.
 */
namespace mellerio
{
	using System;

	public partial class ResourceStore {
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_button_stop {
			// Each getter in this class takes the same two steps: look up the entry named by the
			// string literal, then cast it. The compiler does not tie the literal to the property
			// name. Renaming the property through a refactor leaves the key unchanged, and editing
			// the key without renaming the stored entry breaks the lookup.
			get {
				// resourceCulture is read at every call rather than captured once. Changing it
				// changes which culture every later read of any property in this class uses,
				// including properties already read before the change.
				object obj = ResourceManager.GetObject("editor2013_button_stop", resourceCulture);
				// An explicit cast of null yields null, so a lookup that finds nothing reaches the
				// caller as null. An entry of any other type makes this line throw
				// InvalidCastException, so a mismatch shows up here rather than later as a null.
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_button_stop_2x {
			// The _2x key is a separate entry from editor2013_button_stop. This getter never falls
			// back to the single-size image, so if the _2x entry is absent the caller gets null
			// even when the other key exists.
			get {
				object obj = ResourceManager.GetObject("editor2013_button_stop_2x", resourceCulture);
				// Nothing in this getter keeps or disposes the Bitmap it returns. Its lifetime is
				// decided by whoever holds the reference.
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_button_test {
			get {
				// Because no result is stored, reading editor2013_button_test inside a loop
				// performs one lookup and one cast per iteration. A caller that draws the image
				// repeatedly can keep the returned reference instead of reading the property each
				// time.
				object obj = ResourceManager.GetObject("editor2013_button_test", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_button_test_2x {
			// Only a getter is declared, so code elsewhere can read this image but can never
			// replace the entry behind the name through this class.
			get {
				object obj = ResourceManager.GetObject("editor2013_button_test_2x", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_draw_beatsnap {
			get {
				// The editor2013_draw_ getters come in base and _2x pairs for beatsnap, distsnap,
				// hold, lock, newcombo, normal, select, slider and spinner, plus the two newcombo
				// expand variants. A new draw image needs both getters to keep that pairing.
				object obj = ResourceManager.GetObject("editor2013_draw_beatsnap", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_draw_beatsnap_2x {
			get {
				// A _2x key is formed by appending exactly those three characters to the base key.
				// For example, editor2013_draw_beatsnap becomes editor2013_draw_beatsnap_2x, and
				// each is looked up on its own.
				object obj = ResourceManager.GetObject("editor2013_draw_beatsnap_2x", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_draw_distsnap {
			get {
				// editor2013_draw_distsnap and editor2013_draw_beatsnap differ in only four
				// characters. A slip in either literal can select the other existing image instead
				// of producing null, and nothing here would report it.
				object obj = ResourceManager.GetObject("editor2013_draw_distsnap", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_draw_distsnap_2x {
			get {
				object obj = ResourceManager.GetObject("editor2013_draw_distsnap_2x", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_draw_hold {
			get {
				// The hold pair follows the same base and _2x rule. Reading editor2013_draw_hold
				// never touches the _2x entry.
				object obj = ResourceManager.GetObject("editor2013_draw_hold", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_draw_hold_2x {
			get {
				object obj = ResourceManager.GetObject("editor2013_draw_hold_2x", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_draw_lock {
			get {
				// editor2013_draw_lock and its _2x partner are looked up independently, so one of
				// them can be present while the other is missing without either getter noticing.
				object obj = ResourceManager.GetObject("editor2013_draw_lock", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_draw_lock_2x {
			get {
				object obj = ResourceManager.GetObject("editor2013_draw_lock_2x", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_draw_newcombo {
			get {
				// editor2013_draw_newcombo is the start of four other keys in this class: the _2x
				// key and the _expand and _expandable keys. Each literal names a single entry, so
				// the shorter key does not stand in for any of the longer ones.
				object obj = ResourceManager.GetObject("editor2013_draw_newcombo", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_draw_newcombo_2x {
			get {
				object obj = ResourceManager.GetObject("editor2013_draw_newcombo_2x", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_draw_newcombo_expand {
			get {
				// editor2013_draw_newcombo_expand and editor2013_draw_newcombo_expandable differ
				// only by the ending "able". Because both entries exist, a typo that turns one key
				// into the other returns the wrong image rather than failing.
				object obj = ResourceManager.GetObject("editor2013_draw_newcombo_expand", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_draw_newcombo_expand_2x {
			get {
				object obj = ResourceManager.GetObject("editor2013_draw_newcombo_expand_2x", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_draw_newcombo_expandable {
			get {
				// This is the longer of the two near-identical keys. When editing it, keep the
				// full "expandable" spelling so it does not collapse into the _expand entry.
				object obj = ResourceManager.GetObject("editor2013_draw_newcombo_expandable", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_draw_newcombo_expandable_2x {
			get {
				object obj = ResourceManager.GetObject("editor2013_draw_newcombo_expandable_2x", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_draw_normal {
			get {
				// The normal pair is read like the others. The cast to Bitmap is the only check
				// made on what the lookup returns.
				object obj = ResourceManager.GetObject("editor2013_draw_normal", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_draw_normal_2x {
			get {
				object obj = ResourceManager.GetObject("editor2013_draw_normal_2x", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_draw_select {
			get {
				// editor2013_draw_select and its _2x key follow the same pattern, with no caching
				// and no fallback between the two sizes.
				object obj = ResourceManager.GetObject("editor2013_draw_select", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_draw_select_2x {
			get {
				object obj = ResourceManager.GetObject("editor2013_draw_select_2x", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_draw_slider {
			get {
				// The slider and spinner pairs close the draw group. Their keys share the prefix
				// editor2013_draw_s, so the text after it is what separates them.
				object obj = ResourceManager.GetObject("editor2013_draw_slider", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_draw_slider_2x {
			get {
				object obj = ResourceManager.GetObject("editor2013_draw_slider_2x", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_draw_spinner {
			get {
				object obj = ResourceManager.GetObject("editor2013_draw_spinner", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_draw_spinner_2x {
			get {
				object obj = ResourceManager.GetObject("editor2013_draw_spinner_2x", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_menu_bg_bottom {
			get {
				// editor2013_menu_bg_bottom and editor2013_menu_bg_top have no _2x getters in this
				// class, unlike most editor2013 images. A caller asking for a double-size version
				// of either finds no property for it here.
				object obj = ResourceManager.GetObject("editor2013_menu_bg_bottom", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_menu_bg_top {
			get {
				object obj = ResourceManager.GetObject("editor2013_menu_bg_top", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_rate_100 {
			get {
				// The rate images carry 25, 50, 75 and 100 in their key text. The numbers are only
				// part of the names and no arithmetic uses them, so a new rate needs its own pair
				// of getters.
				object obj = ResourceManager.GetObject("editor2013_rate_100", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_rate_100_2x {
			get {
				object obj = ResourceManager.GetObject("editor2013_rate_100_2x", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_rate_25 {
			get {
				// The rate getters are ordered by key text, which places 100 before 25, 50 and 75.
				// The order follows the characters of the names, not the size of the numbers.
				object obj = ResourceManager.GetObject("editor2013_rate_25", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_rate_25_2x {
			get {
				object obj = ResourceManager.GetObject("editor2013_rate_25_2x", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_rate_50 {
			get {
				object obj = ResourceManager.GetObject("editor2013_rate_50", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_rate_50_2x {
			get {
				object obj = ResourceManager.GetObject("editor2013_rate_50_2x", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_rate_75 {
			get {
				object obj = ResourceManager.GetObject("editor2013_rate_75", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_rate_75_2x {
			get {
				object obj = ResourceManager.GetObject("editor2013_rate_75_2x", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_rate_arrow {
			get {
				// editor2013_rate_arrow and its _2x partner sit beside the numbered rate images.
				// Their key has no number in it, so it cannot be confused with them by a digit
				// slip.
				object obj = ResourceManager.GetObject("editor2013_rate_arrow", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_rate_arrow_2x {
			get {
				object obj = ResourceManager.GetObject("editor2013_rate_arrow_2x", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_rate_bg {
			get {
				// editor2013_rate_bg follows the same pair rule. If its entry held something other
				// than an image, reading it would throw InvalidCastException at the cast.
				object obj = ResourceManager.GetObject("editor2013_rate_bg", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_rate_bg_2x {
			get {
				object obj = ResourceManager.GetObject("editor2013_rate_bg_2x", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_sound_clap {
			get {
				// Although the key contains "sound", editor2013_sound_clap is cast to Bitmap, so
				// this entry is an image. The entries returned as raw bytes are the byte[] getters
				// further down.
				object obj = ResourceManager.GetObject("editor2013_sound_clap", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_sound_clap_2x {
			get {
				object obj = ResourceManager.GetObject("editor2013_sound_clap_2x", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_sound_finish {
			get {
				// The finish and whistle images follow clap in the same pair form. Each key pairs
				// a sound name with the editor2013_sound_ prefix.
				object obj = ResourceManager.GetObject("editor2013_sound_finish", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_sound_finish_2x {
			get {
				object obj = ResourceManager.GetObject("editor2013_sound_finish_2x", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_sound_whistle {
			get {
				object obj = ResourceManager.GetObject("editor2013_sound_whistle", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_sound_whistle_2x {
			get {
				object obj = ResourceManager.GetObject("editor2013_sound_whistle_2x", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_timeline_left {
			get {
				// The timeline getters cover left, minus, plus, reset and right, each with a _2x
				// partner. They are ordered by key text, not by where the images appear.
				object obj = ResourceManager.GetObject("editor2013_timeline_left", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_timeline_left_2x {
			get {
				object obj = ResourceManager.GetObject("editor2013_timeline_left_2x", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_timeline_minus {
			get {
				// editor2013_timeline_minus and editor2013_timeline_plus differ only in the final
				// word of the key. Swapping the words reads the opposite image without any error.
				object obj = ResourceManager.GetObject("editor2013_timeline_minus", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_timeline_minus_2x {
			get {
				object obj = ResourceManager.GetObject("editor2013_timeline_minus_2x", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_timeline_plus {
			get {
				object obj = ResourceManager.GetObject("editor2013_timeline_plus", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_timeline_plus_2x {
			get {
				object obj = ResourceManager.GetObject("editor2013_timeline_plus_2x", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_timeline_reset {
			get {
				// The reset pair uses the same lookup. A missing entry still comes back as null
				// rather than an empty Bitmap.
				object obj = ResourceManager.GetObject("editor2013_timeline_reset", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_timeline_reset_2x {
			get {
				object obj = ResourceManager.GetObject("editor2013_timeline_reset_2x", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_timeline_right {
			get {
				object obj = ResourceManager.GetObject("editor2013_timeline_right", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2013_timeline_right_2x {
			get {
				object obj = ResourceManager.GetObject("editor2013_timeline_right_2x", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2014_beat_selector_back {
			get {
				// editor2014 keys are a separate prefix from editor2013. Nothing here maps an
				// editor2013 name to its editor2014 counterpart, so a caller picking between the
				// sets names the property directly.
				object obj = ResourceManager.GetObject("editor2014_beat_selector_back", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2014_beat_selector_back_2x {
			get {
				object obj = ResourceManager.GetObject("editor2014_beat_selector_back_2x", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2014_kiai {
			get {
				// editor2014_kiai is read like the rest. The cast accepts only a Bitmap, so an
				// entry stored in another form fails here on first read.
				object obj = ResourceManager.GetObject("editor2014_kiai", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2014_kiai_2x {
			get {
				object obj = ResourceManager.GetObject("editor2014_kiai_2x", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2014_timeline_timinginfo {
			get {
				// editor2014_timeline_timinginfo and its _2x partner share the
				// editor2014_timeline_ prefix but are unrelated to the editor2013 timeline keys,
				// which need a different prefix to be found.
				object obj = ResourceManager.GetObject("editor2014_timeline_timinginfo", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2014_timeline_timinginfo_2x {
			get {
				object obj = ResourceManager.GetObject("editor2014_timeline_timinginfo_2x", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2014_timing_manual {
			get {
				// editor2014_timing_manual completes the editor2014 group. Every getter in that
				// group has a _2x partner.
				object obj = ResourceManager.GetObject("editor2014_timing_manual", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editor2014_timing_manual_2x {
			get {
				object obj = ResourceManager.GetObject("editor2014_timing_manual_2x", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editorhexis_break_time {
			get {
				// The editorhexis group has no _2x getters in this class. It also holds entries
				// with no editor2013 counterpart, such as editorhexis_break_time, its _old variant
				// and the two design images.
				object obj = ResourceManager.GetObject("editorhexis_break_time", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editorhexis_break_time_old {
			get {
				// "_old" is simply part of this key. Both break_time entries are looked up
				// independently, and either can be read at any time.
				object obj = ResourceManager.GetObject("editorhexis_break_time_old", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editorhexis_design_background {
			get {
				// editorhexis_design_background and editorhexis_design_colour share a prefix. Only
				// the last word of the key decides which image comes back.
				object obj = ResourceManager.GetObject("editorhexis_design_background", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editorhexis_design_colour {
			get {
				object obj = ResourceManager.GetObject("editorhexis_design_colour", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editorhexis_draw_beatsnap {
			get {
				// editorhexis_draw_beatsnap has the same ending as editor2013_draw_beatsnap. Only
				// the prefix separates them, so a wrong prefix in the literal returns the other
				// set's image without error.
				object obj = ResourceManager.GetObject("editorhexis_draw_beatsnap", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editorhexis_draw_distsnap {
			get {
				object obj = ResourceManager.GetObject("editorhexis_draw_distsnap", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editorhexis_draw_hold {
			get {
				object obj = ResourceManager.GetObject("editorhexis_draw_hold", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editorhexis_draw_lock {
			get {
				object obj = ResourceManager.GetObject("editorhexis_draw_lock", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editorhexis_draw_newcombo {
			get {
				object obj = ResourceManager.GetObject("editorhexis_draw_newcombo", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editorhexis_draw_newcombo_expand {
			get {
				// editorhexis_draw_newcombo_expand has the same near-twin risk as the editor2013
				// pair. Its sibling with the "able" ending is a separate entry.
				object obj = ResourceManager.GetObject("editorhexis_draw_newcombo_expand", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editorhexis_draw_newcombo_expandable {
			get {
				object obj = ResourceManager.GetObject("editorhexis_draw_newcombo_expandable", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editorhexis_draw_normal {
			get {
				object obj = ResourceManager.GetObject("editorhexis_draw_normal", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editorhexis_draw_select {
			get {
				object obj = ResourceManager.GetObject("editorhexis_draw_select", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editorhexis_draw_slider {
			get {
				object obj = ResourceManager.GetObject("editorhexis_draw_slider", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editorhexis_draw_spinner {
			get {
				object obj = ResourceManager.GetObject("editorhexis_draw_spinner", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editorhexis_sound_clap {
			get {
				// editorhexis_sound_clap is a Bitmap like its editor2013 namesake, but it exists
				// in one size only.
				object obj = ResourceManager.GetObject("editorhexis_sound_clap", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editorhexis_sound_finish {
			get {
				object obj = ResourceManager.GetObject("editorhexis_sound_finish", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap editorhexis_sound_whistle {
			get {
				// editorhexis_sound_whistle is the last editorhexis getter. Like the rest of the
				// group, it has no double-size partner here.
				object obj = ResourceManager.GetObject("editorhexis_sound_whistle", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		/// Unlike its neighbours, this getter has no summary comment. It still does the same lookup
		/// and Bitmap cast, and its mixed-case key is spelled exactly as the property name,
		/// capitals included.
		/// </summary>
		internal static System.Drawing.Bitmap emiliaTriangle {
			get {
				object obj = ResourceManager.GetObject("emiliaTriangle", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap epilepsy {
			get {
				// epilepsy and epilepsy_2x form a base and _2x pair like the editor images.
				// Neither getter consults the other when its own entry is missing.
				object obj = ResourceManager.GetObject("epilepsy", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap epilepsy_2x {
			get {
				// The _2x entry is read with the same resourceCulture as every other getter, so
				// both sizes always come from the same culture setting.
				object obj = ResourceManager.GetObject("epilepsy_2x", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa localizzata di tipo System.Byte[].
		/// </summary>
		internal static byte[] failsound {
			// failsound is returned as raw bytes with no decoding or checking, so the caller must
			// recognise and interpret their format. A missing entry comes back as null, not as an
			// empty array.
			get {
				object obj = ResourceManager.GetObject("failsound", resourceCulture);
				// Casting to byte[] throws InvalidCastException if the entry was stored as
				// anything other than a byte array.
				return ((byte[])(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa localizzata di tipo System.Byte[].
		/// </summary>
		internal static byte[] Fire {
			// Fire is typed byte[], while FireBase, FireBase2, FireDistortion and FireOpacity are
			// Bitmap. The shared prefix hides two different kinds of entry, and the property types
			// are what tell them apart.
			get {
				object obj = ResourceManager.GetObject("Fire", resourceCulture);
				return ((byte[])(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap FireBase {
			// FireBase's key starts with a capital letter, unlike most keys here. Keep the literal
			// spelled exactly as the stored entry name.
			get {
				object obj = ResourceManager.GetObject("FireBase", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap FireBase2 {
			// FireBase2 is its own entry, not a double-size version of FireBase. Its suffix is
			// "2", not "_2x", so it does not follow the pairing used by the editor images.
			get {
				object obj = ResourceManager.GetObject("FireBase2", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap FireDistortion {
			// FireDistortion is an image entry like FireBase. Of the keys starting with Fire, only
			// Fire itself is byte[].
			get {
				object obj = ResourceManager.GetObject("FireDistortion", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap FireOpacity {
			// FireOpacity is the last of the Fire group. Because the property is typed Bitmap,
			// assigning it to a byte[] variable is a compile error rather than a runtime failure.
			get {
				object obj = ResourceManager.GetObject("FireOpacity", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap flag_AD {
			// Flag getters are keyed flag_ followed by a two-letter code in capitals. Each code is
			// its own property, so a code with no getter has no image in this class and needs both
			// a stored entry and a new getter.
			get {
				// Keep the code after flag_ in capitals as written. The literal is passed to the
				// lookup unchanged, with no normalisation of case.
				object obj = ResourceManager.GetObject("flag_AD", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap flag_BG {
			get {
				object obj = ResourceManager.GetObject("flag_BG", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap flag_BR {
			get {
				object obj = ResourceManager.GetObject("flag_BR", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap flag_CN {
			get {
				object obj = ResourceManager.GetObject("flag_CN", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap flag_CZ {
			get {
				object obj = ResourceManager.GetObject("flag_CZ", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap flag_DE {
			get {
				object obj = ResourceManager.GetObject("flag_DE", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap flag_DK {
			get {
				object obj = ResourceManager.GetObject("flag_DK", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap flag_EE {
			get {
				object obj = ResourceManager.GetObject("flag_EE", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap flag_EO {
			get {
				object obj = ResourceManager.GetObject("flag_EO", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap flag_ES {
			get {
				object obj = ResourceManager.GetObject("flag_ES", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap flag_FI {
			get {
				object obj = ResourceManager.GetObject("flag_FI", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap flag_FR {
			get {
				object obj = ResourceManager.GetObject("flag_FR", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap flag_GB {
			get {
				object obj = ResourceManager.GetObject("flag_GB", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap flag_GR {
			get {
				object obj = ResourceManager.GetObject("flag_GR", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap flag_HR {
			get {
				object obj = ResourceManager.GetObject("flag_HR", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap flag_HU {
			get {
				object obj = ResourceManager.GetObject("flag_HU", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap flag_ID {
			get {
				object obj = ResourceManager.GetObject("flag_ID", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap flag_IL {
			get {
				object obj = ResourceManager.GetObject("flag_IL", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap flag_IT {
			get {
				object obj = ResourceManager.GetObject("flag_IT", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap flag_JP {
			get {
				object obj = ResourceManager.GetObject("flag_JP", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap flag_KR {
			// The flag getters run in alphabetical order of their codes. Inserting a new one in
			// that order keeps the sequence easy to scan for duplicates.
			get {
				object obj = ResourceManager.GetObject("flag_KR", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap flag_LT {
			get {
				object obj = ResourceManager.GetObject("flag_LT", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap flag_LV {
			get {
				object obj = ResourceManager.GetObject("flag_LV", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap flag_MN {
			get {
				object obj = ResourceManager.GetObject("flag_MN", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap flag_MY {
			get {
				object obj = ResourceManager.GetObject("flag_MY", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap flag_NL {
			get {
				object obj = ResourceManager.GetObject("flag_NL", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap flag_NO {
			get {
				object obj = ResourceManager.GetObject("flag_NO", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap flag_PH {
			get {
				object obj = ResourceManager.GetObject("flag_PH", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap flag_PL {
			get {
				object obj = ResourceManager.GetObject("flag_PL", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap flag_PT {
			get {
				object obj = ResourceManager.GetObject("flag_PT", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap flag_RO {
			get {
				object obj = ResourceManager.GetObject("flag_RO", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap flag_RU {
			get {
				object obj = ResourceManager.GetObject("flag_RU", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap flag_SA {
			get {
				object obj = ResourceManager.GetObject("flag_SA", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap flag_SE {
			get {
				object obj = ResourceManager.GetObject("flag_SE", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap flag_SK {
			get {
				object obj = ResourceManager.GetObject("flag_SK", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap flag_SL {
			get {
				object obj = ResourceManager.GetObject("flag_SL", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap flag_TH {
			get {
				object obj = ResourceManager.GetObject("flag_TH", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap flag_TR {
			get {
				object obj = ResourceManager.GetObject("flag_TR", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap flag_TW {
			get {
				object obj = ResourceManager.GetObject("flag_TW", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap flag_UA {
			get {
				object obj = ResourceManager.GetObject("flag_UA", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap flag_VN {
			get {
				object obj = ResourceManager.GetObject("flag_VN", resourceCulture);
				// flag_VN closes the flag list. The set is fixed when the program is compiled, so
				// a code known only at run time must be matched to one of these properties by the
				// caller, since nothing here does that mapping.
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa localizzata di tipo System.Byte[].
		/// </summary>
		internal static byte[] flashlight {
			// flashlight and flashlight2 are byte[] entries, while flashlightv2 and
			// flashlightv2_2x are Bitmap entries. Using one kind in place of the other is a
			// compile error, so only a wrong key literal inside a getter can mismatch silently.
			get {
				object obj = ResourceManager.GetObject("flashlight", resourceCulture);
				return ((byte[])(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa localizzata di tipo System.Byte[].
		/// </summary>
		internal static byte[] flashlight2 {
			// flashlight2 is a separate entry from flashlight. The "2" is part of the key, not a
			// size variant.
			get {
				object obj = ResourceManager.GetObject("flashlight2", resourceCulture);
				return ((byte[])(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap flashlightv2 {
			// flashlightv2 is an image despite sharing its start with the byte[] flashlight keys.
			// Its _2x partner follows the normal pair rule.
			get {
				object obj = ResourceManager.GetObject("flashlightv2", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap flashlightv2_2x {
			// This _2x getter is the only double-size entry among the flashlight keys.
			get {
				object obj = ResourceManager.GetObject("flashlightv2_2x", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap followpoint {
			// followpoint and followpoint_2x are independent lookups. If one entry is missing,
			// that getter returns null while the other still succeeds.
			get {
				object obj = ResourceManager.GetObject("followpoint", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap followpoint_2x {
			get {
				object obj = ResourceManager.GetObject("followpoint_2x", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap fps_0 {
			// The fps_ getters cover the digits 0 to 9 plus a comma, each with a _2x partner.
			// There is no indexer, so showing 144 means reading fps_1 once and fps_4 twice, and
			// each read is a fresh lookup.
			get {
				object obj = ResourceManager.GetObject("fps_0", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap fps_0_2x {
			// fps_0_2x is keyed independently of fps_0. A digit can exist in one size and not the
			// other without anything here noticing.
			get {
				object obj = ResourceManager.GetObject("fps_0_2x", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap fps_1 {
			get {
				object obj = ResourceManager.GetObject("fps_1", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap fps_1_2x {
			get {
				object obj = ResourceManager.GetObject("fps_1_2x", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap fps_2 {
			get {
				object obj = ResourceManager.GetObject("fps_2", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap fps_2_2x {
			get {
				object obj = ResourceManager.GetObject("fps_2_2x", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap fps_3 {
			get {
				object obj = ResourceManager.GetObject("fps_3", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap fps_3_2x {
			get {
				object obj = ResourceManager.GetObject("fps_3_2x", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap fps_4 {
			get {
				object obj = ResourceManager.GetObject("fps_4", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap fps_4_2x {
			get {
				object obj = ResourceManager.GetObject("fps_4_2x", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap fps_5 {
			// Digit getters follow the form fps_ plus the digit, and fps_ plus the digit plus _2x.
			// Since each is a separate property, a caller turning a digit value into an image
			// chooses among the ten properties itself.
			get {
				object obj = ResourceManager.GetObject("fps_5", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap fps_5_2x {
			get {
				object obj = ResourceManager.GetObject("fps_5_2x", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap fps_6 {
			get {
				object obj = ResourceManager.GetObject("fps_6", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap fps_6_2x {
			get {
				object obj = ResourceManager.GetObject("fps_6_2x", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap fps_7 {
			get {
				object obj = ResourceManager.GetObject("fps_7", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap fps_7_2x {
			get {
				object obj = ResourceManager.GetObject("fps_7_2x", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap fps_8 {
			get {
				object obj = ResourceManager.GetObject("fps_8", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap fps_8_2x {
			get {
				object obj = ResourceManager.GetObject("fps_8_2x", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap fps_9 {
			get {
				object obj = ResourceManager.GetObject("fps_9", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap fps_9_2x {
			get {
				object obj = ResourceManager.GetObject("fps_9_2x", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap fps_comma {
			// fps_comma is the only non-digit in the fps_ set. Text such as 1,5 maps to fps_1,
			// fps_comma and fps_5 in reading order.
			get {
				object obj = ResourceManager.GetObject("fps_comma", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		/// <summary>
		///   Cerca una risorsa di tipo System.Drawing.Bitmap.
		/// </summary>
		internal static System.Drawing.Bitmap fps_comma_2x {
			// fps_comma_2x is the last getter in the class. Reading it follows the same rules as
			// every other property here: a null lookup returns null, and a non-Bitmap entry throws
			// at the cast.
			get {
				object obj = ResourceManager.GetObject("fps_comma_2x", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
	}
}
