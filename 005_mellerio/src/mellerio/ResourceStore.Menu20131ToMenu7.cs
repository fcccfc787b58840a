/*
 * Maps each artwork key to a static, read-only Bitmap property, so callers name an image in code
 * instead of passing a string. Every getter follows one pattern: it hands its exact key and the
 * shared resourceCulture to ResourceManager.GetObject and casts the result to Bitmap. No getter
 * stores anything or depends on another, so properties can be read in any order and any number of
 * times. Keys share a stem and differ by suffix, so a caller picks the plain, _over or _2x form of
 * an image by choosing the matching property.
 */
using System.Drawing;

namespace mellerio {
	public partial class ResourceStore {
		/// <summary>
		/// Internal and static, so code in the same assembly reads it as
		/// ResourceStore.menu20131_button_special_over_2x without an instance, and code in other
		/// assemblies cannot see it. In this file it is the only entry with the menu20131 stem, and
		/// it carries both the _over and _2x suffixes at once.
		/// </summary>
		internal static Bitmap menu20131_button_special_over_2x {
			// The literal must match the stored resource name character for character. Renaming
			// the property alone leaves the lookup unchanged, but editing this string points it at
			// a different image or at none. If the lookup returns null, the cast passes null on to
			// the caller. If it returns an object that is not a Bitmap, the cast throws
			// InvalidCastException at the moment the property is read.
			get { return (Bitmap)ResourceManager.GetObject("menu20131_button_special_over_2x", resourceCulture); }
		}

		/// <summary>
		/// Begins the menu20132 group, which in this file holds an edit and a play button, each in
		/// four forms: plain, _2x, _over and _over_2x. Suffixes stack in a fixed order, hover first
		/// and size last: edit with hover and double size is menu20132_button_edit_over_2x, never
		/// edit_2x_over.
		/// </summary>
		internal static Bitmap menu20132_button_edit {
			// The getter has no backing field, so the lookup runs on every read. Two reads in a
			// row make two GetObject calls, and each read returns whatever that call produced.
			get { return (Bitmap)ResourceManager.GetObject("menu20132_button_edit", resourceCulture); }
		}

		internal static Bitmap menu20132_button_edit_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu20132_button_edit_2x", resourceCulture); }
		}

		/// <summary>
		/// Hover form of the edit button. Code that swaps the plain and _over images as the pointer
		/// enters and leaves takes both from the same stem, menu20132_button_edit, so the two
		/// images come from one set.
		/// </summary>
		internal static Bitmap menu20132_button_edit_over {
			get { return (Bitmap)ResourceManager.GetObject("menu20132_button_edit_over", resourceCulture); }
		}

		internal static Bitmap menu20132_button_edit_over_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu20132_button_edit_over_2x", resourceCulture); }
		}

		/// <summary>
		/// The play button of the menu20132 set follows the same four-form pattern as edit above,
		/// ending with menu20132_button_play_over_2x.
		/// </summary>
		internal static Bitmap menu20132_button_play {
			get { return (Bitmap)ResourceManager.GetObject("menu20132_button_play", resourceCulture); }
		}

		internal static Bitmap menu20132_button_play_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu20132_button_play_2x", resourceCulture); }
		}

		internal static Bitmap menu20132_button_play_over {
			get { return (Bitmap)ResourceManager.GetObject("menu20132_button_play_over", resourceCulture); }
		}

		internal static Bitmap menu20132_button_play_over_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu20132_button_play_over_2x", resourceCulture); }
		}

		/// <summary>
		/// Starts the menu2014 stem, the largest button set here. Nine button names, back, charts,
		/// edit, exit, freeplay, multiplayer, options, play and special, each come in all four
		/// forms. Any name combined with any suffix resolves to a property: options with _over
		/// gives menu2014_button_options_over.
		/// </summary>
		internal static Bitmap menu2014_button_back {
			get { return (Bitmap)ResourceManager.GetObject("menu2014_button_back", resourceCulture); }
		}

		internal static Bitmap menu2014_button_back_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu2014_button_back_2x", resourceCulture); }
		}

		internal static Bitmap menu2014_button_back_over {
			get { return (Bitmap)ResourceManager.GetObject("menu2014_button_back_over", resourceCulture); }
		}

		internal static Bitmap menu2014_button_back_over_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu2014_button_back_over_2x", resourceCulture); }
		}

		/// <summary>
		/// Unlike the buttons around it, button_background appears in this file only in its _2x
		/// form, with no plain or _over entry beside it.
		/// </summary>
		internal static Bitmap menu2014_button_background_2x {
			// Every getter passes the same shared resourceCulture value. Changing that one value
			// therefore changes the lookup for every image in the class at the same time.
			get { return (Bitmap)ResourceManager.GetObject("menu2014_button_background_2x", resourceCulture); }
		}

		internal static Bitmap menu2014_button_charts {
			get { return (Bitmap)ResourceManager.GetObject("menu2014_button_charts", resourceCulture); }
		}

		internal static Bitmap menu2014_button_charts_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu2014_button_charts_2x", resourceCulture); }
		}

		internal static Bitmap menu2014_button_charts_over {
			get { return (Bitmap)ResourceManager.GetObject("menu2014_button_charts_over", resourceCulture); }
		}

		internal static Bitmap menu2014_button_charts_over_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu2014_button_charts_over_2x", resourceCulture); }
		}

		internal static Bitmap menu2014_button_edit {
			get { return (Bitmap)ResourceManager.GetObject("menu2014_button_edit", resourceCulture); }
		}

		internal static Bitmap menu2014_button_edit_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu2014_button_edit_2x", resourceCulture); }
		}

		internal static Bitmap menu2014_button_edit_over {
			get { return (Bitmap)ResourceManager.GetObject("menu2014_button_edit_over", resourceCulture); }
		}

		internal static Bitmap menu2014_button_edit_over_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu2014_button_edit_over_2x", resourceCulture); }
		}

		/// <summary>
		/// The exit button of the menu2014 set, in the same four-form layout as the buttons before
		/// and after it.
		/// </summary>
		internal static Bitmap menu2014_button_exit {
			get { return (Bitmap)ResourceManager.GetObject("menu2014_button_exit", resourceCulture); }
		}

		internal static Bitmap menu2014_button_exit_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu2014_button_exit_2x", resourceCulture); }
		}

		internal static Bitmap menu2014_button_exit_over {
			get { return (Bitmap)ResourceManager.GetObject("menu2014_button_exit_over", resourceCulture); }
		}

		internal static Bitmap menu2014_button_exit_over_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu2014_button_exit_over_2x", resourceCulture); }
		}

		internal static Bitmap menu2014_button_freeplay {
			get { return (Bitmap)ResourceManager.GetObject("menu2014_button_freeplay", resourceCulture); }
		}

		internal static Bitmap menu2014_button_freeplay_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu2014_button_freeplay_2x", resourceCulture); }
		}

		internal static Bitmap menu2014_button_freeplay_over {
			get { return (Bitmap)ResourceManager.GetObject("menu2014_button_freeplay_over", resourceCulture); }
		}

		internal static Bitmap menu2014_button_freeplay_over_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu2014_button_freeplay_over_2x", resourceCulture); }
		}

		internal static Bitmap menu2014_button_multiplayer {
			get { return (Bitmap)ResourceManager.GetObject("menu2014_button_multiplayer", resourceCulture); }
		}

		internal static Bitmap menu2014_button_multiplayer_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu2014_button_multiplayer_2x", resourceCulture); }
		}

		internal static Bitmap menu2014_button_multiplayer_over {
			get { return (Bitmap)ResourceManager.GetObject("menu2014_button_multiplayer_over", resourceCulture); }
		}

		internal static Bitmap menu2014_button_multiplayer_over_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu2014_button_multiplayer_over_2x", resourceCulture); }
		}

		internal static Bitmap menu2014_button_options {
			// A wrong key is found only when this line runs. The compiler sees a plain string
			// literal and cannot check it against the stored resource names.
			get { return (Bitmap)ResourceManager.GetObject("menu2014_button_options", resourceCulture); }
		}

		internal static Bitmap menu2014_button_options_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu2014_button_options_2x", resourceCulture); }
		}

		internal static Bitmap menu2014_button_options_over {
			get { return (Bitmap)ResourceManager.GetObject("menu2014_button_options_over", resourceCulture); }
		}

		internal static Bitmap menu2014_button_options_over_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu2014_button_options_over_2x", resourceCulture); }
		}

		/// <summary>
		/// The play button of the menu2014 set. A caller choosing between plain and double size for
		/// play picks menu2014_button_play or menu2014_button_play_2x, and adds _over before _2x
		/// for the hover pair.
		/// </summary>
		internal static Bitmap menu2014_button_play {
			get { return (Bitmap)ResourceManager.GetObject("menu2014_button_play", resourceCulture); }
		}

		internal static Bitmap menu2014_button_play_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu2014_button_play_2x", resourceCulture); }
		}

		internal static Bitmap menu2014_button_play_over {
			get { return (Bitmap)ResourceManager.GetObject("menu2014_button_play_over", resourceCulture); }
		}

		internal static Bitmap menu2014_button_play_over_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu2014_button_play_over_2x", resourceCulture); }
		}

		internal static Bitmap menu2014_button_special {
			get { return (Bitmap)ResourceManager.GetObject("menu2014_button_special", resourceCulture); }
		}

		internal static Bitmap menu2014_button_special_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu2014_button_special_2x", resourceCulture); }
		}

		internal static Bitmap menu2014_button_special_over {
			get { return (Bitmap)ResourceManager.GetObject("menu2014_button_special_over", resourceCulture); }
		}

		internal static Bitmap menu2014_button_special_over_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu2014_button_special_over_2x", resourceCulture); }
		}

		/// <summary>
		/// Entries run in name order, with the underscore sorting ahead of digits. That is why
		/// menu2014_button_special_over_2x sits above menu20141_background, and why the menu3_
		/// entries come before menu30_. A new entry placed by the same rule is easy to find. From
		/// here the stems hold backgrounds and fenvivik images instead of buttons.
		/// </summary>
		internal static Bitmap menu20141_background {
			get { return (Bitmap)ResourceManager.GetObject("menu20141_background", resourceCulture); }
		}

		/// <summary>
		/// menu20141 has a plain fenvivik only, while menu20142 and menu20143 below add a
		/// fenvivik_2x. The backgrounds in these three groups appear in a single form.
		/// </summary>
		internal static Bitmap menu20141_fenvivik {
			get { return (Bitmap)ResourceManager.GetObject("menu20141_fenvivik", resourceCulture); }
		}

		internal static Bitmap menu20142_background {
			get { return (Bitmap)ResourceManager.GetObject("menu20142_background", resourceCulture); }
		}

		internal static Bitmap menu20142_fenvivik {
			get { return (Bitmap)ResourceManager.GetObject("menu20142_fenvivik", resourceCulture); }
		}

		internal static Bitmap menu20142_fenvivik_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu20142_fenvivik_2x", resourceCulture); }
		}

		internal static Bitmap menu20143_background {
			get { return (Bitmap)ResourceManager.GetObject("menu20143_background", resourceCulture); }
		}

		internal static Bitmap menu20143_fenvivik {
			get { return (Bitmap)ResourceManager.GetObject("menu20143_fenvivik", resourceCulture); }
		}

		internal static Bitmap menu20143_fenvivik_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu20143_fenvivik_2x", resourceCulture); }
		}

		/// <summary>
		/// menu2015_background and menu2016_background are single entries with no fenvivik beside
		/// them. They sort before menu20161 because the underscore ranks ahead of the digit that
		/// follows 2016 there.
		/// </summary>
		internal static Bitmap menu2015_background {
			get { return (Bitmap)ResourceManager.GetObject("menu2015_background", resourceCulture); }
		}

		internal static Bitmap menu2016_background {
			get { return (Bitmap)ResourceManager.GetObject("menu2016_background", resourceCulture); }
		}

		/// <summary>
		/// menu20161 has fenvivik in both sizes, menu20162 has the plain form only, and menu20163
		/// has both again.
		/// </summary>
		internal static Bitmap menu20161_fenvivik {
			get { return (Bitmap)ResourceManager.GetObject("menu20161_fenvivik", resourceCulture); }
		}

		internal static Bitmap menu20161_fenvivik_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu20161_fenvivik_2x", resourceCulture); }
		}

		internal static Bitmap menu20162_fenvivik {
			get { return (Bitmap)ResourceManager.GetObject("menu20162_fenvivik", resourceCulture); }
		}

		internal static Bitmap menu20163_fenvivik {
			get { return (Bitmap)ResourceManager.GetObject("menu20163_fenvivik", resourceCulture); }
		}

		internal static Bitmap menu20163_fenvivik_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu20163_fenvivik_2x", resourceCulture); }
		}

		/// <summary>
		/// menu20171 through menu20175 each supply one background and nothing else in this file.
		/// </summary>
		internal static Bitmap menu20171_background {
			get { return (Bitmap)ResourceManager.GetObject("menu20171_background", resourceCulture); }
		}

		internal static Bitmap menu20172_background {
			get { return (Bitmap)ResourceManager.GetObject("menu20172_background", resourceCulture); }
		}

		internal static Bitmap menu20173_background {
			get { return (Bitmap)ResourceManager.GetObject("menu20173_background", resourceCulture); }
		}

		internal static Bitmap menu20174_background {
			get { return (Bitmap)ResourceManager.GetObject("menu20174_background", resourceCulture); }
		}

		internal static Bitmap menu20175_background {
			get { return (Bitmap)ResourceManager.GetObject("menu20175_background", resourceCulture); }
		}

		/// <summary>
		/// menu20191 and menu20192 each carry a background, a fenvivik and a fenvivik_2x. menu20193
		/// through menu20197 below carry a background only.
		/// </summary>
		internal static Bitmap menu20191_background {
			get { return (Bitmap)ResourceManager.GetObject("menu20191_background", resourceCulture); }
		}

		internal static Bitmap menu20191_fenvivik {
			get { return (Bitmap)ResourceManager.GetObject("menu20191_fenvivik", resourceCulture); }
		}

		internal static Bitmap menu20191_fenvivik_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu20191_fenvivik_2x", resourceCulture); }
		}

		internal static Bitmap menu20192_background {
			get { return (Bitmap)ResourceManager.GetObject("menu20192_background", resourceCulture); }
		}

		internal static Bitmap menu20192_fenvivik {
			get { return (Bitmap)ResourceManager.GetObject("menu20192_fenvivik", resourceCulture); }
		}

		internal static Bitmap menu20192_fenvivik_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu20192_fenvivik_2x", resourceCulture); }
		}

		internal static Bitmap menu20193_background {
			get { return (Bitmap)ResourceManager.GetObject("menu20193_background", resourceCulture); }
		}

		internal static Bitmap menu20194_background {
			// Same call shape as every getter: the key literal plus resourceCulture, cast to
			// Bitmap, with no fallback to another key when the lookup gives nothing.
			get { return (Bitmap)ResourceManager.GetObject("menu20194_background", resourceCulture); }
		}

		internal static Bitmap menu20195_background {
			get { return (Bitmap)ResourceManager.GetObject("menu20195_background", resourceCulture); }
		}

		internal static Bitmap menu20196_background {
			get { return (Bitmap)ResourceManager.GetObject("menu20196_background", resourceCulture); }
		}

		internal static Bitmap menu20197_background {
			get { return (Bitmap)ResourceManager.GetObject("menu20197_background", resourceCulture); }
		}

		/// <summary>
		/// menu20241 through menu20243 repeat the three-image pattern of background, fenvivik and
		/// fenvivik_2x. menu20244 through menu20248 that follow have backgrounds only.
		/// </summary>
		internal static Bitmap menu20241_background {
			get { return (Bitmap)ResourceManager.GetObject("menu20241_background", resourceCulture); }
		}

		internal static Bitmap menu20241_fenvivik {
			get { return (Bitmap)ResourceManager.GetObject("menu20241_fenvivik", resourceCulture); }
		}

		internal static Bitmap menu20241_fenvivik_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu20241_fenvivik_2x", resourceCulture); }
		}

		internal static Bitmap menu20242_background {
			get { return (Bitmap)ResourceManager.GetObject("menu20242_background", resourceCulture); }
		}

		internal static Bitmap menu20242_fenvivik {
			get { return (Bitmap)ResourceManager.GetObject("menu20242_fenvivik", resourceCulture); }
		}

		internal static Bitmap menu20242_fenvivik_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu20242_fenvivik_2x", resourceCulture); }
		}

		internal static Bitmap menu20243_background {
			get { return (Bitmap)ResourceManager.GetObject("menu20243_background", resourceCulture); }
		}

		internal static Bitmap menu20243_fenvivik {
			get { return (Bitmap)ResourceManager.GetObject("menu20243_fenvivik", resourceCulture); }
		}

		internal static Bitmap menu20243_fenvivik_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu20243_fenvivik_2x", resourceCulture); }
		}

		internal static Bitmap menu20244_background {
			get { return (Bitmap)ResourceManager.GetObject("menu20244_background", resourceCulture); }
		}

		internal static Bitmap menu20245_background {
			get { return (Bitmap)ResourceManager.GetObject("menu20245_background", resourceCulture); }
		}

		internal static Bitmap menu20246_background {
			get { return (Bitmap)ResourceManager.GetObject("menu20246_background", resourceCulture); }
		}

		internal static Bitmap menu20247_background {
			get { return (Bitmap)ResourceManager.GetObject("menu20247_background", resourceCulture); }
		}

		internal static Bitmap menu20248_background {
			get { return (Bitmap)ResourceManager.GetObject("menu20248_background", resourceCulture); }
		}

		/// <summary>
		/// The two-digit stems from menu21 to menu36 hold fenvivik images only. Most pair fenvivik
		/// with fenvivik_2x. menu22 and menu25 appear here in the plain form alone.
		/// </summary>
		internal static Bitmap menu21_fenvivik {
			get { return (Bitmap)ResourceManager.GetObject("menu21_fenvivik", resourceCulture); }
		}

		internal static Bitmap menu21_fenvivik_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu21_fenvivik_2x", resourceCulture); }
		}

		internal static Bitmap menu22_fenvivik {
			get { return (Bitmap)ResourceManager.GetObject("menu22_fenvivik", resourceCulture); }
		}

		internal static Bitmap menu23_fenvivik {
			get { return (Bitmap)ResourceManager.GetObject("menu23_fenvivik", resourceCulture); }
		}

		internal static Bitmap menu23_fenvivik_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu23_fenvivik_2x", resourceCulture); }
		}

		internal static Bitmap menu24_fenvivik {
			get { return (Bitmap)ResourceManager.GetObject("menu24_fenvivik", resourceCulture); }
		}

		internal static Bitmap menu24_fenvivik_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu24_fenvivik_2x", resourceCulture); }
		}

		internal static Bitmap menu25_fenvivik {
			get { return (Bitmap)ResourceManager.GetObject("menu25_fenvivik", resourceCulture); }
		}

		internal static Bitmap menu26_fenvivik {
			get { return (Bitmap)ResourceManager.GetObject("menu26_fenvivik", resourceCulture); }
		}

		internal static Bitmap menu26_fenvivik_2x {
			// Each getter here keeps its key identical to its property name. Keeping that rule for
			// a new entry lets the property name alone tell a reader which stored image comes
			// back.
			get { return (Bitmap)ResourceManager.GetObject("menu26_fenvivik_2x", resourceCulture); }
		}

		internal static Bitmap menu27_fenvivik {
			get { return (Bitmap)ResourceManager.GetObject("menu27_fenvivik", resourceCulture); }
		}

		internal static Bitmap menu27_fenvivik_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu27_fenvivik_2x", resourceCulture); }
		}

		internal static Bitmap menu28_fenvivik {
			get { return (Bitmap)ResourceManager.GetObject("menu28_fenvivik", resourceCulture); }
		}

		internal static Bitmap menu28_fenvivik_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu28_fenvivik_2x", resourceCulture); }
		}

		internal static Bitmap menu29_fenvivik {
			get { return (Bitmap)ResourceManager.GetObject("menu29_fenvivik", resourceCulture); }
		}

		internal static Bitmap menu29_fenvivik_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu29_fenvivik_2x", resourceCulture); }
		}

		/// <summary>
		/// menu3 sorts between menu29 and menu30 because its name continues with an underscore. Its
		/// edit, exit, options and play buttons come in plain and _2x forms, with no _over form in
		/// this file. Hover handling for this set therefore has one image per size.
		/// </summary>
		internal static Bitmap menu3_button_edit {
			get { return (Bitmap)ResourceManager.GetObject("menu3_button_edit", resourceCulture); }
		}

		internal static Bitmap menu3_button_edit_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu3_button_edit_2x", resourceCulture); }
		}

		internal static Bitmap menu3_button_exit {
			get { return (Bitmap)ResourceManager.GetObject("menu3_button_exit", resourceCulture); }
		}

		internal static Bitmap menu3_button_exit_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu3_button_exit_2x", resourceCulture); }
		}

		internal static Bitmap menu3_button_options {
			get { return (Bitmap)ResourceManager.GetObject("menu3_button_options", resourceCulture); }
		}

		internal static Bitmap menu3_button_options_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu3_button_options_2x", resourceCulture); }
		}

		internal static Bitmap menu3_button_play {
			get { return (Bitmap)ResourceManager.GetObject("menu3_button_play", resourceCulture); }
		}

		internal static Bitmap menu3_button_play_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu3_button_play_2x", resourceCulture); }
		}

		/// <summary>
		/// menu3_fenvivik and its _2x close the menu3 stem, and the menu30 entries then continue the
		/// two-digit fenvivik series up to menu36.
		/// </summary>
		internal static Bitmap menu3_fenvivik {
			get { return (Bitmap)ResourceManager.GetObject("menu3_fenvivik", resourceCulture); }
		}

		internal static Bitmap menu3_fenvivik_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu3_fenvivik_2x", resourceCulture); }
		}

		internal static Bitmap menu30_fenvivik {
			get { return (Bitmap)ResourceManager.GetObject("menu30_fenvivik", resourceCulture); }
		}

		internal static Bitmap menu30_fenvivik_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu30_fenvivik_2x", resourceCulture); }
		}

		internal static Bitmap menu31_fenvivik {
			get { return (Bitmap)ResourceManager.GetObject("menu31_fenvivik", resourceCulture); }
		}

		internal static Bitmap menu31_fenvivik_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu31_fenvivik_2x", resourceCulture); }
		}

		internal static Bitmap menu32_fenvivik {
			get { return (Bitmap)ResourceManager.GetObject("menu32_fenvivik", resourceCulture); }
		}

		internal static Bitmap menu32_fenvivik_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu32_fenvivik_2x", resourceCulture); }
		}

		internal static Bitmap menu33_fenvivik {
			get { return (Bitmap)ResourceManager.GetObject("menu33_fenvivik", resourceCulture); }
		}

		internal static Bitmap menu33_fenvivik_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu33_fenvivik_2x", resourceCulture); }
		}

		internal static Bitmap menu34_fenvivik {
			get { return (Bitmap)ResourceManager.GetObject("menu34_fenvivik", resourceCulture); }
		}

		internal static Bitmap menu34_fenvivik_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu34_fenvivik_2x", resourceCulture); }
		}

		internal static Bitmap menu35_fenvivik {
			get { return (Bitmap)ResourceManager.GetObject("menu35_fenvivik", resourceCulture); }
		}

		internal static Bitmap menu35_fenvivik_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu35_fenvivik_2x", resourceCulture); }
		}

		internal static Bitmap menu36_fenvivik {
			get { return (Bitmap)ResourceManager.GetObject("menu36_fenvivik", resourceCulture); }
		}

		internal static Bitmap menu36_fenvivik_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu36_fenvivik_2x", resourceCulture); }
		}

		/// <summary>
		/// menu4 has fenvivik in both sizes and nothing else in this file.
		/// </summary>
		internal static Bitmap menu4_fenvivik {
			get { return (Bitmap)ResourceManager.GetObject("menu4_fenvivik", resourceCulture); }
		}

		internal static Bitmap menu4_fenvivik_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu4_fenvivik_2x", resourceCulture); }
		}

		/// <summary>
		/// The menu5 buttons are back, edit, exit, freeplay, multiplayer, options, play and
		/// special. They come in plain and _over forms, the reverse of menu3: hover images exist,
		/// but no _2x key is given for them in this file.
		/// </summary>
		internal static Bitmap menu5_button_back {
			get { return (Bitmap)ResourceManager.GetObject("menu5_button_back", resourceCulture); }
		}

		internal static Bitmap menu5_button_back_over {
			get { return (Bitmap)ResourceManager.GetObject("menu5_button_back_over", resourceCulture); }
		}

		internal static Bitmap menu5_button_edit {
			get { return (Bitmap)ResourceManager.GetObject("menu5_button_edit", resourceCulture); }
		}

		internal static Bitmap menu5_button_edit_over {
			get { return (Bitmap)ResourceManager.GetObject("menu5_button_edit_over", resourceCulture); }
		}

		internal static Bitmap menu5_button_exit {
			get { return (Bitmap)ResourceManager.GetObject("menu5_button_exit", resourceCulture); }
		}

		internal static Bitmap menu5_button_exit_over {
			get { return (Bitmap)ResourceManager.GetObject("menu5_button_exit_over", resourceCulture); }
		}

		internal static Bitmap menu5_button_freeplay {
			get { return (Bitmap)ResourceManager.GetObject("menu5_button_freeplay", resourceCulture); }
		}

		internal static Bitmap menu5_button_freeplay_over {
			get { return (Bitmap)ResourceManager.GetObject("menu5_button_freeplay_over", resourceCulture); }
		}

		internal static Bitmap menu5_button_multiplayer {
			get { return (Bitmap)ResourceManager.GetObject("menu5_button_multiplayer", resourceCulture); }
		}

		internal static Bitmap menu5_button_multiplayer_over {
			get { return (Bitmap)ResourceManager.GetObject("menu5_button_multiplayer_over", resourceCulture); }
		}

		internal static Bitmap menu5_button_options {
			get { return (Bitmap)ResourceManager.GetObject("menu5_button_options", resourceCulture); }
		}

		internal static Bitmap menu5_button_options_over {
			get { return (Bitmap)ResourceManager.GetObject("menu5_button_options_over", resourceCulture); }
		}

		internal static Bitmap menu5_button_play {
			// As in every getter, the Bitmap is returned exactly as GetObject hands it back. No
			// resizing or conversion happens here, so the caller gets the image at whatever size
			// it was stored.
			get { return (Bitmap)ResourceManager.GetObject("menu5_button_play", resourceCulture); }
		}

		internal static Bitmap menu5_button_play_over {
			get { return (Bitmap)ResourceManager.GetObject("menu5_button_play_over", resourceCulture); }
		}

		internal static Bitmap menu5_button_special {
			get { return (Bitmap)ResourceManager.GetObject("menu5_button_special", resourceCulture); }
		}

		internal static Bitmap menu5_button_special_over {
			get { return (Bitmap)ResourceManager.GetObject("menu5_button_special_over", resourceCulture); }
		}

		/// <summary>
		/// menu5_fenvivik has a plain form only, while menu6_fenvivik below comes with a _2x partner.
		/// </summary>
		internal static Bitmap menu5_fenvivik {
			get { return (Bitmap)ResourceManager.GetObject("menu5_fenvivik", resourceCulture); }
		}

		internal static Bitmap menu6_fenvivik {
			get { return (Bitmap)ResourceManager.GetObject("menu6_fenvivik", resourceCulture); }
		}

		internal static Bitmap menu6_fenvivik_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu6_fenvivik_2x", resourceCulture); }
		}

		/// <summary>
		/// The menu7 buttons return to the four-form pattern. back has plain, _2x, _over and
		/// _over_2x entries.
		/// </summary>
		internal static Bitmap menu7_button_back {
			get { return (Bitmap)ResourceManager.GetObject("menu7_button_back", resourceCulture); }
		}

		internal static Bitmap menu7_button_back_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu7_button_back_2x", resourceCulture); }
		}

		internal static Bitmap menu7_button_back_over {
			get { return (Bitmap)ResourceManager.GetObject("menu7_button_back_over", resourceCulture); }
		}

		internal static Bitmap menu7_button_back_over_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu7_button_back_over_2x", resourceCulture); }
		}

		/// <summary>
		/// In this file the charts button of the menu7 set runs through plain, _2x and _over forms,
		/// and the list ends with menu7_button_charts_over.
		/// </summary>
		internal static Bitmap menu7_button_charts {
			get { return (Bitmap)ResourceManager.GetObject("menu7_button_charts", resourceCulture); }
		}

		internal static Bitmap menu7_button_charts_2x {
			get { return (Bitmap)ResourceManager.GetObject("menu7_button_charts_2x", resourceCulture); }
		}

		internal static Bitmap menu7_button_charts_over {
			// As with the other getters, nothing touches this resource until the property is read.
			// A bad key or a failed cast therefore appears at the caller's first read, not when
			// the class is first used.
			get { return (Bitmap)ResourceManager.GetObject("menu7_button_charts_over", resourceCulture); }
		}
	}
}
