namespace mellerio {
    using System;
    
    
    public partial class ResourceStore {
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Icon).
        /// </summary>
        internal static System.Drawing.Bitmap spinner_circle {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("spinner_circle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap spinner_circle_2x {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("spinner_circle_2x", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Icon).
        /// </summary>
        internal static System.Drawing.Bitmap spinner_clear {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("spinner_clear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap spinner_clear_2x {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("spinner_clear_2x", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Icon).
        /// </summary>
        internal static System.Drawing.Bitmap spinner_glow {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("spinner_glow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap spinner_glow_2x {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("spinner_glow_2x", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap spinner_metre {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("spinner_metre", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap spinner_metre_2x {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("spinner_metre_2x", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap spinner_middle {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("spinner_middle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap spinner_middle_2x {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("spinner_middle_2x", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Icon).
        /// </summary>
        internal static System.Drawing.Bitmap spinner_middle2 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("spinner_middle2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap spinner_middle2_2x {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("spinner_middle2_2x", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap spinner_osu {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("spinner_osu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap spinner_osu_2x {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("spinner_osu_2x", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Icon).
        /// </summary>
        internal static System.Drawing.Bitmap spinner_rpm {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("spinner_rpm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap spinner_rpm_2x {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("spinner_rpm_2x", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Icon).
        /// </summary>
        internal static System.Drawing.Bitmap spinner_spin {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("spinner_spin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap spinner_spin_2x {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("spinner_spin_2x", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Icon).
        /// </summary>
        internal static System.Drawing.Bitmap spinner_top {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("spinner_top", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap spinner_top_2x {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("spinner_top_2x", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Icon).
        /// </summary>
        internal static System.Drawing.Bitmap spinner_warning {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("spinner_warning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] spinnerbonus {
            get {
                return (byte[])ResourceManager.GetObject("spinnerbonus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] spinnerbonus1 {
            get {
                return (byte[])ResourceManager.GetObject("spinnerbonus1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] spinnerspin {
            get {
                return (byte[])ResourceManager.GetObject("spinnerspin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Icon).
        /// </summary>
        internal static System.Drawing.Bitmap star {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("star", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap star_2x {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("star_2x", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Icon).
        /// </summary>
        internal static System.Drawing.Bitmap star2 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("star2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Icon).
        /// </summary>
        internal static System.Drawing.Bitmap star3 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("star3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap star3_2x {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("star3_2x", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap stream_mockup_background {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("stream_mockup_background", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap stream_songselect_background {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("stream_songselect_background", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap stream_songselect_background2 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("stream_songselect_background2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap sub {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("sub", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap taiko_bar_left {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("taiko_bar_left", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap taiko_bar_right {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("taiko_bar_right", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap taiko_bar_right_glow {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("taiko_bar_right_glow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap taiko_barline {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("taiko_barline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap taiko_drum_inner {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("taiko_drum_inner", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap taiko_drum_outer {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("taiko_drum_outer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap taiko_flower_group {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("taiko_flower_group", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap taiko_glow {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("taiko_glow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap taiko_hit0 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("taiko_hit0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap taiko_hit100 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("taiko_hit100", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap taiko_hit100k {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("taiko_hit100k", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap taiko_hit300 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("taiko_hit300", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap taiko_hit300g {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("taiko_hit300g", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap taiko_hit300k {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("taiko_hit300k", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap taiko_hit50 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("taiko_hit50", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] taiko_normal_hitclap {
            get {
                return (byte[])ResourceManager.GetObject("taiko_normal_hitclap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] taiko_normal_hitfinish {
            get {
                return (byte[])ResourceManager.GetObject("taiko_normal_hitfinish", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] taiko_normal_hitnormal {
            get {
                return (byte[])ResourceManager.GetObject("taiko_normal_hitnormal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] taiko_normal_hitwhistle {
            get {
                return (byte[])ResourceManager.GetObject("taiko_normal_hitwhistle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap taiko_roll_end {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("taiko_roll_end", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap taiko_roll_middle {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("taiko_roll_middle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap taiko_slider {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("taiko_slider", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap taiko_slider_fail {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("taiko_slider_fail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] taiko_soft_hitclap {
            get {
                return (byte[])ResourceManager.GetObject("taiko_soft_hitclap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] taiko_soft_hitfinish {
            get {
                return (byte[])ResourceManager.GetObject("taiko_soft_hitfinish", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] taiko_soft_hitnormal {
            get {
                return (byte[])ResourceManager.GetObject("taiko_soft_hitnormal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] taiko_soft_hitwhistle {
            get {
                return (byte[])ResourceManager.GetObject("taiko_soft_hitwhistle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap taikobigcircle {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("taikobigcircle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap taikobigcircleoverlay_0 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("taikobigcircleoverlay_0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap taikobigcircleoverlay_1 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("taikobigcircleoverlay_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap taikohitcircle {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("taikohitcircle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap taikohitcircleoverlay_0 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("taikohitcircleoverlay_0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap taikohitcircleoverlay_1 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("taikohitcircleoverlay_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap topmenu_bg {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("topmenu_bg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap topmenu_bg_2x {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("topmenu_bg_2x", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap topmenu_selection {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("topmenu_selection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap topmenu_text {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("topmenu_text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap topmenu_text_2x {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("topmenu_text_2x", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap topmenu2007_bg {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("topmenu2007_bg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap topmenu2007_selection {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("topmenu2007_selection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap topmenu2007_text {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("topmenu2007_text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap topmenu2013_bg {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("topmenu2013_bg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap topmenu2013_selection {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("topmenu2013_selection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap topmenu2013_text {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("topmenu2013_text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Icon).
        /// </summary>
        internal static System.Drawing.Bitmap topmenu2013_text_2x {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("topmenu2013_text_2x", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap triangle {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("triangle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap triangle_2x {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("triangle_2x", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap triangle_beta {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("triangle_beta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap triangle_beta_2x {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("triangle_beta_2x", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap unpause {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("unpause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap user_bg {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("user_bg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap user_border {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("user_border", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap userrosuka_bg {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("userrosuka_bg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap userrosuka_bg_2x {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("userrosuka_bg_2x", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Icon).
        /// </summary>
        internal static System.Drawing.Bitmap userrosuka_border {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("userrosuka_border", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap userrosuka_border_2x {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("userrosuka_border_2x", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] vineboom {
            get {
                return (byte[])ResourceManager.GetObject("vineboom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap volume_background_gradient {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("volume_background_gradient", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap volume_background_gradient_2x {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("volume_background_gradient_2x", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap volume_background_gradient_next {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("volume_background_gradient_next", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap volume_background_gradient_next_2x {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("volume_background_gradient_next_2x", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap volume_bar {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("volume_bar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap volume_bar_2x {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("volume_bar_2x", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap volume_bg {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("volume_bg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap volume_bg_2x {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("volume_bg_2x", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap volume_bg_effect {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("volume_bg_effect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap volume_bg_effect_2x {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("volume_bg_effect_2x", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap volume_circle_bg {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("volume_circle_bg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap volume_circle_bg_2x {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("volume_circle_bg_2x", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap volume_circle_bg_aeris_max {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("volume_circle_bg_aeris_max", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap volume_circle_bg_aeris_max_2x {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("volume_circle_bg_aeris_max_2x", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap volume_circle_bg_max_next {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("volume_circle_bg_max_next", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap volume_circle_bg_max_next_2x {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("volume_circle_bg_max_next_2x", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap volume_circle_bg_next {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("volume_circle_bg_next", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap volume_circle_bg_next_2x {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("volume_circle_bg_next_2x", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap volume_circle_fg {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("volume_circle_fg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap volume_circle_fg_2x {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("volume_circle_fg_2x", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap volume_circle_fg2 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("volume_circle_fg2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap volume_circle_fg2_2x {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("volume_circle_fg2_2x", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap volumeprinotia_bar {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("volumeprinotia_bar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap volumeprinotia_bg {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("volumeprinotia_bg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap volumeprinotia_bg_effect {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("volumeprinotia_bg_effect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] welcome_piano {
            get {
                return (byte[])ResourceManager.GetObject("welcome_piano", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap white {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("white", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap white_2x {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("white_2x", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap worldmap {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("worldmap", resourceCulture);
            }
        }
    }
}
