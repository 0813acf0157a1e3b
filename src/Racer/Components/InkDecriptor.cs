/*
 * Holds the parsed settings of one UI element description, filled in one attribute at a time from
 * raw strings. Each Parse method converts its string and stores the result in a property. Colours
 * come from hex digit pairs, many flags from the first letter of the value, types and actions from
 * exact names, and numbers from integers or invariant-culture floats. Many properties have private
 * setters, so after parsing other classes can only read them. Some parsers depend on earlier
 * calls: ParseSliderEventTarget checks the current press action, ParseConsoleButton moves the
 * previous button into a secondary slot, and the four forced-navigation parsers share one lazily
 * created transition object.
 */
using GameEngine.Engine.input;
using GameEngine.Engine.math;
using GameEngine.Racer.Constants;
using GameEngine.Racer.Navigation;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GameEngine.Racer.Components
{
    /// <summary>
    /// Passive settings holder: nothing here validates the combination of parsed attributes, so
    /// every value keeps whatever the last matching Parse call stored, or its initializer default.
    /// </summary>
    class InkDecriptor : InkObject
    {
        /// <summary>
        /// Signature of a key check that the console button parsers store: given a key, it returns
        /// whether that key counts as the configured button.
        /// </summary>
        public delegate bool ConsoleButtonDelegate(Microsoft.Xna.Framework.Input.Keys key);

        /// <summary>
        /// Main font colour channels. They start at R 201, G 0, B 94, A 255 and are replaced by
        /// ParseFntColor or ParseFntAlpha. No flag goes with this colour, unlike the special,
        /// background, disabled and enabled colours below.
        /// </summary>
        public byte m_fntcolorR { get; private set; } = 201;
        public byte m_fntcolorG { get; private set; }
        public byte m_fntcolorB { get; private set; } = 94;
        public byte m_fntcolorA { get; private set; } = 255;

        /// <summary>
        /// Set only by ParseFntSpecialColor; ParseFntSpecialAlpha changes the alpha but leaves this
        /// flag as it is.
        /// </summary>
        public bool m_fntcolor_special { get; private set; }
        public byte m_fntcolor_specialR { get; private set; }
        public byte m_fntcolor_specialG { get; private set; }
        public byte m_fntcolor_specialB { get; private set; }
        /// <summary>
        /// Alpha starts at 255, so a six-digit special colour gives a fully opaque result.
        /// </summary>
        public byte m_fntcolor_specialA { get; private set; } = 255;

        /// <summary>
        /// Turned on by either ParseFntBgColor or ParseFntBgAlpha, so giving only an alpha still
        /// marks the background colour as present, with RGB left at 0,0,0.
        /// </summary>
        public bool m_fntcolor_bg { get; private set; }
        public byte m_fntcolor_bgR { get; private set; }
        public byte m_fntcolor_bgG { get; private set; }
        public byte m_fntcolor_bgB { get; private set; }
        /// <summary>
        /// Same 255 alpha default as the other colour groups; an eight-digit colour string replaces
        /// it.
        /// </summary>
        public byte m_fntcolor_bgA { get; private set; } = 255;

        /// <summary>
        /// Like the background flag, set by both the full colour parser and the alpha-only parser
        /// for the disabled colour.
        /// </summary>
        public bool m_fntcolor_disabled { get; private set; }
        public byte m_fntcolor_disabledR { get; private set; }
        public byte m_fntcolor_disabledG { get; private set; }
        public byte m_fntcolor_disabledB { get; private set; }
        public byte m_fntcolor_disabledA { get; private set; } = 255;

        /// <summary>
        /// Set by both ParseFntEnabledColor and ParseFntEnabledAlpha.
        /// </summary>
        public bool m_fntcolor_enabled { get; private set; }
        public byte m_fntcolor_enabledR { get; private set; }
        public byte m_fntcolor_enabledG { get; private set; }
        public byte m_fntcolor_enabledB { get; private set; }
        public byte m_fntcolor_enabledA { get; private set; } = 255;

        /// <summary>
        /// The flags here start false and their parsers can only turn them on; m_textMaxLength
        /// starts at 8 until ParseTextMaxLength runs.
        /// </summary>
        public bool m_autoscroll { get; private set; } = false;
        public bool m_forceUppercase { get; private set; } = false;
        public int m_textMaxLength { get; private set; } = 8;
        public bool m_startEditingTextOnEnter { get; private set; } = false;
        /// <summary>
        /// Stays at -1 until ParseTextAlphaWavePeriod stores a parsed float.
        /// </summary>
        public float m_textAlphaWavePeriod { get; private set; } = -1;

        //Forced navigation position: position for selection (0,0 = up;left, 14,15 = down;right)
        public bool m_forcedNavigationPosition { get; private set; }
        /// <summary>
        /// Both coordinates keep -1 until ParseForceNavPos reads a two-part value. That method
        /// stores the numbers even when they fall outside the grid, so m_forcedNavigationPosition,
        /// not these values, tells whether they are in range.
        /// </summary>
        public int m_forcedNavigationXPos { get; private set; } = -1;
        public int m_forcedNavigationYPos { get; private set; } = -1;

        /// <summary>
        /// Stays null until one of the ParseForceNavChange methods creates it; later calls reuse
        /// the same object and fill only their own direction.
        /// </summary>
        public NavigationManager.NavigationTransitionInfo m_forcedNavigationTransitionInfo { get; private set; } = null;

        /// <summary>
        /// Only ParseCarDirection writes this, and only for values starting with 'r'; otherwise the
        /// enum default remains.
        /// </summary>
        public EInkCarDirection m_carDirection { get; private set; }

        /// <summary>
        /// Starts true; ParseCarFullColor can only turn it off.
        /// </summary>
        public bool m_carFullColor { get; private set; } = true;

        /// <summary>
        /// Kept as the raw attribute string; no number parsing happens here.
        /// </summary>
        public string m_xTextOffset { get; set; } = "";

        /// <summary>
        /// Set by ParseFont with the "fonts/" prefix added, so it holds a content path rather than
        /// the bare font name.
        /// </summary>
        public string m_font { get; private set; }
        /// <summary>
        /// Both labels are stored lower-cased by their parsers but can also be assigned directly
        /// through the public setters, which skip the lower-casing.
        /// </summary>
        public string m_label { get; set; }
        public string m_alternativeLabel { get; set; }

        /// <summary>
        /// Set both ways by ParseDefaultSelected, depending on whether the value starts with 't'.
        /// </summary>
        public bool m_defaultSelected { get; private set; } = false;

        /// <summary>
        /// Set both ways by ParseSliderChangeType: true only for exactly "on_select". m_navigable
        /// starts true and ParseNavigable can only clear it.
        /// </summary>
        public bool m_changeOnSelect { get; private set; } = false;
        public bool m_navigable { get; private set; } = true;

        public int m_lineSpacing { get; set; } = 0;

        /// <summary>
        /// Normally set by ParseType; ForceType lets other code replace it afterwards.
        /// </summary>
        public EInkType m_type { get; private set; }
        /// <summary>
        /// Overwrites the parsed element type but leaves m_txtType unchanged, so the raw type
        /// string and the enum can disagree afterwards.
        /// </summary>
        public void ForceType(EInkType forceType)
        {
            m_type = forceType;
        }

        /// <summary>
        /// The raw string that ParseType received, kept even when it mapped to EIK_UNKNOWN.
        /// </summary>
        public string m_txtType { get; private set; }

        /// <summary>
        /// m_left and m_right have no writer in this class, so they stay 0 unless set elsewhere.
        /// </summary>
        public EInkButtonColor m_btncolor { get; private set; }
        public int m_left { get; private set; }
        public int m_right { get; private set; }
        /// <summary>
        /// Written by ParseBorder, and also by ParseAdditive when its value starts with 't'.
        /// </summary>
        public bool m_border { get; private set; } = false;
        public InkBlendType m_blendType { get; private set; }
        /// <summary>
        /// Slider range and increment. The constructor sets them to 0, 100 and 1, and ParseMin,
        /// ParseMax and ParseStep replace them without checking them against one another.
        /// </summary>
        public int m_max { get; private set; }
        public int m_min { get; private set; }
        public int m_step { get; private set; }
        /// <summary>
        /// Both SVG names start empty and are stored verbatim by their parsers.
        /// </summary>
        public string m_pressActionSVG { get; private set; } = "";
        public string m_pressActionEmptySVG { get; private set; } = "";

        /// <summary>
        /// Starts as TCI_UNKNOWN. ParseEventTarget and ParseSliderEventTarget both write it through
        /// TargetConstants.GetTargetId.
        /// </summary>
        public TargetConstantsId m_eventTarget { get; private set; } = TargetConstantsId.TCI_UNKNOWN;
        public string m_defaultValue { get; private set; } = "";

        /// <summary>
        /// Raw string from ParseBgMotion, stored without interpretation.
        /// </summary>
        public string m_bgMotion { get; private set; }

        /// <summary>
        /// ParseAlign falls back to EIA_ALG_NONE for an unknown first letter, while ParsePosition
        /// falls back to EIP_POS_CENTER.
        /// </summary>
        public EInkAlign m_align { get; private set; }
        public EInkPositionAlign m_positionAlign { get; private set; }

        public string m_oneEvent { get; set; }

        /// <summary>
        /// Not written by any parser here; other code assigns it through the public setter.
        /// </summary>
        public Rect m_rect { get; set; }

        /// <summary>
        /// Starts at (1, 1). The width and height parsers each replace one component and keep the
        /// other.
        /// </summary>
        public Microsoft.Xna.Framework.Vector2 m_touchArea { get; private set; } = new Microsoft.Xna.Framework.Vector2(1, 1);

        /// <summary>
        /// Two actions parsed by the same name table: one for pressing the element and one used
        /// with the "empty" variant. Both are filled through ParsePressActionEvent.
        /// </summary>
        public EInkPressAction m_pressAction { get; private set; }
        public EInkPressAction m_pressActionEmpty { get; private set; }

        /// <summary>
        /// Public fields, not properties. ParseConsoleButton fills the primary one and moves its
        /// previous value into the secondary one.
        /// </summary>
        public ConsoleButtonDelegate m_consoleButton = null;
        public ConsoleButtonDelegate m_secondaryConsoleButton = null;

        /// <summary>
        /// Set by ParseVisibleIfEventTargetEmpty: EIETV_HIDE only for exactly "hide", otherwise
        /// EIETV_SHOW.
        /// </summary>
        public EInkEventTargetVisibility m_eventTargetVisibility { get; private set; }

        /// <summary>
        /// Null until ParseGroups runs; each call replaces the list rather than appending to it.
        /// </summary>
        public List<TargetConstantsId> m_decriptorGroups { get; private set; }

        public bool m_subtarget { get; private set; } = false;
        /// <summary>
        /// Starts at EIAP_NONE and keeps it unless ParseAttachmentPoint sees a first letter of u,
        /// d, l or r.
        /// </summary>
        public EInkAttachmentDirection m_attachmentDirection { get; private set; } = EInkAttachmentDirection.EIAP_NONE;

        /// <summary>
        /// Resolved through TargetConstants.GetTargetId by ParseOptionTarget.
        /// </summary>
        public TargetConstantsId m_optionTarget { get; private set; }

        /// <summary>
        /// Mirror flags with public setters; no parser in this class writes them.
        /// </summary>
        public bool m_flipX { get; set; } = false;
        public bool m_flipY { get; set; } = false;


        /// <summary>
        /// Passes null to the InkObject constructor and sets the slider defaults, so a slider with
        /// no min, max or step attributes gets the range 0 to 100 in steps of 1.
        /// </summary>
        public InkDecriptor()
            : base(null)
        {
            m_min = 0;
            m_max = 100;
            m_step = 1;
        }
        /// <summary>
        /// Turns the first two characters of the string into one byte: each hex digit is mapped to
        /// 0 to 15 and combined as high * 16 + low. For example, "4F" is lower-cased to "4f",
        /// giving 16 * 4 + 15 = 79. Extra characters are ignored, and a string shorter than two
        /// characters throws IndexOutOfRangeException.
        /// </summary>
        private byte HexToDec(string hex)
        {
            // Lower-casing first lets both "A" to "F" and "a" to "f" go through the same letter
            // branch.
            char high = char.ToLowerInvariant(hex[0]);
            char low = char.ToLowerInvariant(hex[1]);
            // Digits use c - '0'. Letters use c - 'a' + 10, so 'a' gives 10 and 'f' gives 15.
            return (byte)((16 * (high <= '9' ? high - '0' : high - 'a' + 10)) + (low <= '9' ? low - '0' : low - 'a' + 10));
        }
        /// <summary>
        /// Reads RRGGBB or RRGGBBAA. For example, "FF8000" gives R 255, G 128 and B 0, and keeps
        /// the current alpha. A string shorter than six characters makes Substring throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void ParseFntColor(string fntColor)
        {
            m_fntcolorR = HexToDec(fntColor.Substring(0, 2));
            m_fntcolorG = HexToDec(fntColor.Substring(2, 2));
            m_fntcolorB = HexToDec(fntColor.Substring(4, 2));

            // Alpha is read only when the length is exactly 8. Seven characters, or more than
            // eight, leave the alpha as it was.
            if (fntColor.Length == 8)
            {
                m_fntcolorA = HexToDec(fntColor.Substring(6, 2));
            }
        }

        /// <summary>
        /// Replaces only the main alpha, from the first two hex digits; "80" gives 128.
        /// </summary>
        public void ParseFntAlpha(string fntAlpha)
        {
            m_fntcolorA = HexToDec(fntAlpha.Substring(0, 2));
        }

        /// <summary>
        /// Same RRGGBB[AA] layout as ParseFntColor, and it also marks the special colour as
        /// present.
        /// </summary>
        public void ParseFntSpecialColor(string fntColor)
        {
            m_fntcolor_special = true;
            m_fntcolor_specialR = HexToDec(fntColor.Substring(0, 2));
            m_fntcolor_specialG = HexToDec(fntColor.Substring(2, 2));
            m_fntcolor_specialB = HexToDec(fntColor.Substring(4, 2));

            if (fntColor.Length == 8)
            {
                m_fntcolor_specialA = HexToDec(fntColor.Substring(6, 2));
            }
        }

        /// <summary>
        /// Changes only the special alpha and, unlike the other alpha-only parsers, leaves
        /// m_fntcolor_special untouched.
        /// </summary>
        public void ParseFntSpecialAlpha(string fntAlpha)
        {
            m_fntcolor_specialA = HexToDec(fntAlpha.Substring(0, 2));
        }

        /// <summary>
        /// Marks the background colour as present before reading the three or four hex pairs.
        /// </summary>
        public void ParseFntBgColor(string fntBgColor)
        {
            m_fntcolor_bg = true;
            m_fntcolor_bgR = HexToDec(fntBgColor.Substring(0, 2));
            m_fntcolor_bgG = HexToDec(fntBgColor.Substring(2, 2));
            m_fntcolor_bgB = HexToDec(fntBgColor.Substring(4, 2));

            if (fntBgColor.Length == 8)
            {
                m_fntcolor_bgA = HexToDec(fntBgColor.Substring(6, 2));
            }
        }

        /// <summary>
        /// Setting the flag here means an alpha-only background attribute still turns the
        /// background on, with RGB at its 0 defaults.
        /// </summary>
        public void ParseFntBgAlpha(string fntBgAlpha)
        {
            m_fntcolor_bg = true;
            m_fntcolor_bgA = HexToDec(fntBgAlpha.Substring(0, 2));
        }

        /// <summary>
        /// Same hex layout as the other colour parsers; sets m_fntcolor_disabled first.
        /// </summary>
        public void ParseFntDisabledColor(string fntDisabledColor)
        {
            m_fntcolor_disabled = true;
            m_fntcolor_disabledR = HexToDec(fntDisabledColor.Substring(0, 2));
            m_fntcolor_disabledG = HexToDec(fntDisabledColor.Substring(2, 2));
            m_fntcolor_disabledB = HexToDec(fntDisabledColor.Substring(4, 2));

            if (fntDisabledColor.Length == 8)
            {
                m_fntcolor_disabledA = HexToDec(fntDisabledColor.Substring(6, 2));
            }
        }

        /// <summary>
        /// Alpha-only form for the disabled colour; it also turns the disabled flag on.
        /// </summary>
        public void ParseFntDisabledAlpha(string fntDisabledAlpha)
        {
            m_fntcolor_disabled = true;
            m_fntcolor_disabledA = HexToDec(fntDisabledAlpha.Substring(0, 2));
        }

        /// <summary>
        /// Same hex layout; sets m_fntcolor_enabled first.
        /// </summary>
        public void ParseFntEnabledColor(string fntEnabledColor)
        {
            m_fntcolor_enabled = true;
            m_fntcolor_enabledR = HexToDec(fntEnabledColor.Substring(0, 2));
            m_fntcolor_enabledG = HexToDec(fntEnabledColor.Substring(2, 2));
            m_fntcolor_enabledB = HexToDec(fntEnabledColor.Substring(4, 2));

            if (fntEnabledColor.Length == 8)
            {
                m_fntcolor_enabledA = HexToDec(fntEnabledColor.Substring(6, 2));
            }
        }

        /// <summary>
        /// Alpha-only form for the enabled colour; it also turns the enabled flag on.
        /// </summary>
        public void ParseFntEnabledAlpha(string fntEnabledAlpha)
        {
            m_fntcolor_enabled = true;
            m_fntcolor_enabledA = HexToDec(fntEnabledAlpha.Substring(0, 2));
        }

        /// <summary>
        /// Prepends "fonts/", so "arial" becomes "fonts/arial"; the name itself is not checked.
        /// </summary>
        public void ParseFont(string fontName)
        {
            m_font = "fonts/" + fontName;
        }

        /// <summary>
        /// ToLower uses the current culture, so the stored label can differ between culture
        /// settings for some letters.
        /// </summary>
        public void ParseLabel(string label)
        {
            m_label = label.ToLower();
        }

        /// <summary>
        /// Lower-cased the same way as ParseLabel.
        /// </summary>
        public void ParseAlternativeLabel(string alternativeLabel)
        {
            m_alternativeLabel = alternativeLabel.ToLower();
        }

        /// <summary>
        /// Only the first character counts: "true", "t" and "tx" all give true, and anything else
        /// gives false. An empty string throws IndexOutOfRangeException.
        /// </summary>
        public void ParseDefaultSelected(string defaultSelected)
        {
            if (defaultSelected[0] == 't')
            {
                m_defaultSelected = true;
            }
            else
            {
                m_defaultSelected = false;
            }
        }

        /// <summary>
        /// CompareTo is a culture-aware, case-sensitive comparison, so only "on_select" in that
        /// exact case turns on change-on-select, and every other value turns it off.
        /// </summary>
        public void ParseSliderChangeType(string sliderChangeType)
        {
            if (sliderChangeType.CompareTo("on_select") == 0)
            {
                m_changeOnSelect = true;
            }
            else
            {
                m_changeOnSelect = false;
            }

        }
        /// <summary>
        /// Maps the type name to EInkType by exact, case-sensitive comparison. Some names differ
        /// from their enum members: "motion" gives EIK_IMAGE, "album_artwork" gives EIK_MUSIC_ALBUM
        /// and "race_background" gives EIK_RACE_BG. An unmatched name gives EIK_UNKNOWN.
        /// </summary>
        public void ParseType(string type)
        {
            if (type.CompareTo("map") == 0)
            {
                m_type = EInkType.EIK_MAP;
            }
            else if (type.CompareTo("star") == 0)
            {
                m_type = EInkType.EIK_STAR;
            }
            else if (type.CompareTo("timeattack_map") == 0)
            {
                m_type = EInkType.EIK_TIMEATTACK_MAP;
            }
            else if (type.CompareTo("timeattack_map_scroll") == 0)
            {
                m_type = EInkType.EIK_TIMEATTACK_MAP_SCROLL;
            }
            else if (type.CompareTo("text") == 0)
            {
                m_type = EInkType.EIK_TEXT;
            }
            else if (type.CompareTo("text_editable") == 0)
            {
                m_type = EInkType.EIK_TEXT_EDITABLE;
            }
            else if (type.CompareTo("text_updatable") == 0)
            {
                m_type = EInkType.EIK_TEXT_UPDATABLE;
            }
            else if (type.CompareTo("text_moveable") == 0)
            {
                m_type = EInkType.EIK_TEXT_MOVEABLE;
            }
            else if (type.CompareTo("button") == 0)
            {
                m_type = EInkType.EIK_BUTTON;
            }
            else if (type.CompareTo("button_place") == 0)
            {
                m_type = EInkType.EIK_BUTTON_PLACE;
            }
            else if (type.CompareTo("slider_button") == 0)
            {
                m_type = EInkType.EIK_SLIDER_BUTTON;
            }
            else if (type.CompareTo("slider") == 0)
            {
                m_type = EInkType.EIK_SLIDER;
            }
            else if (type.CompareTo("slider_hidden") == 0)
            {
                m_type = EInkType.EIK_SLIDER_HIDDEN;
            }
            else if (type.CompareTo("slider_onoff") == 0)
            {
                m_type = EInkType.EIK_SLIDER_ONOFF;
            }
            else if (type.CompareTo("svg_place") == 0)
            {
                m_type = EInkType.EIK_SVG_PLACE;
            }
            else if (type.CompareTo("tab_place") == 0)
            {
                m_type = EInkType.EIK_TAB_PLACE;
            }
            else if (type.CompareTo("navi_info") == 0)
            {
                m_type = EInkType.EIK_NAVI_INFO;
            }
            else if (type.CompareTo("navi_info_button") == 0)
            {
                m_type = EInkType.EIK_NAVI_INFO_BUTTON;
            }
            else if (type.CompareTo("image_place") == 0)
            {
                m_type = EInkType.EIK_IMAGE_PLACE;
            }
            else if (type.CompareTo("image_updatable_place") == 0)
            {
                m_type = EInkType.EIK_IMAGE_UPDATABLE_PLACE;
            }
            else if (type.CompareTo("image_replaceable") == 0)
            {
                m_type = EInkType.EIK_IMAGE_REPLACEABLE;
            }
            else if (type.CompareTo("bg_item") == 0)
            {
                m_type = EInkType.EIK_BG_ITEM;
            }
            else if (type.CompareTo("chat_bubble") == 0)
            {
                m_type = EInkType.EIK_CHAT_BUBBLE;
            }
            else if (type.CompareTo("apostrophe") == 0)
            {
                m_type = EInkType.EIK_APOSTROPHE;
            }
            else if (type.CompareTo("apostrophe_final") == 0)
            {
                m_type = EInkType.EIK_APOSTROPHE_FINAL;
            }
            else if (type.CompareTo("loading_wheel") == 0)
            {
                m_type = EInkType.EIK_LOADING_WHEEL;
            }
            else if (type.CompareTo("virtual_key") == 0)
            {
                m_type = EInkType.EIK_VIRTUAL_KEY;
            }
            else if (type.CompareTo("virtual_keyboard") == 0)
            {
                m_type = EInkType.EIK_VIRTUAL_KEYBOARD;
            }
            else if (type.CompareTo("chat_content") == 0)
            {
                m_type = EInkType.EIK_CHAT_CONTENT;
            }
            else if (type.CompareTo("race_background") == 0)
            {
                m_type = EInkType.EIK_RACE_BG;
            }
            else if (type.CompareTo("option") == 0)
            {
                m_type = EInkType.EIK_OPTION;
            }
            else if (type.CompareTo("option_button") == 0)
            {
                m_type = EInkType.EIK_OPTION_BUTTON;
            }
            else if (type.CompareTo("step_progress") == 0)
            {
                m_type = EInkType.EIK_STEP_PROGRESS;
            }
            else if (type.CompareTo("step_big_progress") == 0)
            {
                m_type = EInkType.EIK_STEP_BIG_PROGRESS;
            }
            else if (type.CompareTo("linear_progress_bg") == 0)
            {
                m_type = EInkType.EIK_LINEAR_PROGRESS_BG;
            }
            else if (type.CompareTo("red_linear_progress_bg") == 0)
            {
                m_type = EInkType.EIK_RED_LINEAR_PROGRESS_BG;
            }
            else if (type.CompareTo("linear_progress") == 0)
            {
                m_type = EInkType.EIK_LINEAR_PROGRESS;
            }
            else if (type.CompareTo("red_linear_progress") == 0)
            {
                m_type = EInkType.EIK_RED_LINEAR_PROGRESS;
            }
            else if (type.CompareTo("left_green_linear_progress") == 0)
            {
                m_type = EInkType.EIK_LEFT_GREEN_LINEAR_PROGRESS;
            }
            else if (type.CompareTo("right_green_linear_progress") == 0)
            {
                m_type = EInkType.EIK_RIGHT_GREEN_LINEAR_PROGRESS;
            }
            else if (type.CompareTo("gearbox") == 0)
            {
                m_type = EInkType.EIK_GEARBOX;
            }
            else if (type.CompareTo("ev_lighting") == 0)
            {
                m_type = EInkType.EIK_EV_LIGHTING;
            }
            else if (type.CompareTo("nitrobox") == 0)
            {
                m_type = EInkType.EIK_NITROBOX;
            }
            else if (type.CompareTo("tachobox") == 0)
            {
                m_type = EInkType.EIK_TACHOBOX;
            }
            else if (type.CompareTo("policebox") == 0)
            {
                m_type = EInkType.EIK_POLICEBOX;
            }
            else if (type.CompareTo("blink") == 0)
            {
                m_type = EInkType.EIK_BLINK;
            }
            else if (type.CompareTo("music_selector") == 0)
            {
                m_type = EInkType.EIK_MUSIC_SELECTOR;
            }
            else if (type.CompareTo("music_selection_hand") == 0)
            {
                m_type = EInkType.EIK_MUSIC_SELECTION_HAND;
            }
            else if (type.CompareTo("album_artwork") == 0)
            {
                m_type = EInkType.EIK_MUSIC_ALBUM;
            }
            else if (type.CompareTo("standings") == 0)
            {
                m_type = EInkType.EIK_STANDINGS;
            }
            else if (type.CompareTo("highscores") == 0)
            {
                m_type = EInkType.EIK_HIGHSCORES;
            }
            else if (type.CompareTo("highscore") == 0)
            {
                m_type = EInkType.EIK_HIGHSCORE;
            }
            else if (type.CompareTo("highscores_big") == 0)
            {
                m_type = EInkType.EIK_HIGHSCORES_BIG;
            }
            else if (type.CompareTo("highscore_big") == 0)
            {
                m_type = EInkType.EIK_HIGHSCORE_BIG;
            }
            else if (type.CompareTo("times_big") == 0)
            {
                m_type = EInkType.EIK_TIMES_BIG;
            }
            else if (type.CompareTo("time_big") == 0)
            {
                m_type = EInkType.EIK_TIME_BIG;
            }
            else if (type.CompareTo("about") == 0)
            {
                m_type = EInkType.EIK_ABOUT;
            }
            else if (type.CompareTo("car") == 0)
            {
                m_type = EInkType.EIK_CAR;
            }
            else if (type.CompareTo("podium") == 0)
            {
                m_type = EInkType.EIK_PODIUM;
            }
            else if (type.CompareTo("near_podium") == 0)
            {
                m_type = EInkType.EIK_NEAR_PODIUM;
            }
            else if (type.CompareTo("standing") == 0)
            {
                m_type = EInkType.EIK_STANDING;
            }
            else if (type.CompareTo("vertical_scrollbar") == 0)
            {
                m_type = EInkType.EIK_VERTICAL_SCROLLBAR;
            }
            else if (type.CompareTo("horizontal_scrollbar") == 0)
            {
                m_type = EInkType.EIK_HORIZONTAL_SCROLLBAR;
            }
            else if (type.CompareTo("mocking_game_frame") == 0)
            {
                m_type = EInkType.EIK_MOCKING_GAME_FRAME;
            }
            else if (type.CompareTo("hud_mission") == 0)
            {
                m_type = EInkType.EIK_HUD_MISSION;
            }
            else if (type.CompareTo("preview") == 0)
            {
                m_type = EInkType.EIK_PREVIEW;
            }
            else if (type.CompareTo("level_editor_components") == 0)
            {
                m_type = EInkType.EIK_LEVEL_EDITOR_COMPONENTS;
            }
            else if (type.CompareTo("level_editor_menu") == 0)
            {
                m_type = EInkType.EIK_LEVEL_EDITOR_MENU;
            }
            else if (type.CompareTo("other_place") == 0)
            {
                m_type = EInkType.EIK_OTHER_PLACE;
            }
            else if (type.CompareTo("motion") == 0)
            {
                m_type = EInkType.EIK_IMAGE;
            }
            else
            {
                m_type = EInkType.EIK_UNKNOWN;
            }
            // The raw name is stored whichever branch ran, including the unknown case.
            m_txtType = type;
        }

        /// <summary>
        /// Int32.Parse uses the current culture and throws FormatException or OverflowException on
        /// bad input. The cast accepts any integer, even one that no EInkButtonColor member uses.
        /// </summary>
        public void ParseBtnColor(string btnColor)
        {
            m_btncolor = (EInkButtonColor)Int32.Parse(btnColor);
        }

        /// <summary>
        /// The argument is ignored and no state changes.
        /// </summary>
        public void ParseLeft(string left)
        {

        }

        /// <summary>
        /// The argument is ignored and no state changes.
        /// </summary>
        public void ParseRight(string right)
        {

        }

        /// <summary>
        /// A value starting with 't' sets the border flag, and anything else clears it; an empty
        /// string throws.
        /// </summary>
        public void ParseBorder(string border)
        {
            if (border[0] == 't')
            {
                m_border = true;
            }
            else
            {
                m_border = false;
            }
        }

        /// <summary>
        /// A value starting with 't' sets m_border and leaves m_blendType unchanged. Otherwise
        /// exactly "add" selects Additive and every other value selects AlphaBlend, so "true" never
        /// yields Additive.
        /// </summary>
        public void ParseAdditive(string additive)
        {
            if (additive[0] == 't')
            {
                m_border = true;
            }
            else
            {
                if (additive.CompareTo("add") == 0)
                {
                    m_blendType = InkBlendType.Additive;
                }
                else
                {
                    m_blendType = InkBlendType.AlphaBlend;
                }
            }
        }

        /// <summary>
        /// Integer parse with the current culture; the value replaces the constructor default of
        /// 100.
        /// </summary>
        public void ParseMax(string max)
        {
            m_max = Int32.Parse(max);
        }

        /// <summary>
        /// Replaces the constructor default of 0.
        /// </summary>
        public void ParseMin(string min)
        {
            m_min = Int32.Parse(min);
        }

        /// <summary>
        /// Replaces the constructor default of 1; zero or negative values are stored as given.
        /// </summary>
        public void ParseStep(string step)
        {
            m_step = Int32.Parse(step);
        }

        /// <summary>
        /// Matches only the first character, case-sensitively: "right" and "r" both give
        /// EIA_ALG_RIGHT, but "Right" gives EIA_ALG_NONE.
        /// </summary>
        public void ParseAlign(string align)
        {
            if (align[0] == 'r')
            {
                m_align = EInkAlign.EIA_ALG_RIGHT;
            }
            else if (align[0] == 'l')
            {
                m_align = EInkAlign.EIA_ALG_LEFT;
            }
            else if (align[0] == 'c')
            {
                m_align = EInkAlign.EIA_ALG_CENTER;
            }
            else
            {
                m_align = EInkAlign.EIA_ALG_NONE;
            }
        }

        /// <summary>
        /// First letter 'r' or 'l' picks that side, and any other letter gives EIP_POS_CENTER. An
        /// empty string throws.
        /// </summary>
        public void ParsePosition(string position)
        {
            if (position[0] == 'r')
            {
                m_positionAlign = EInkPositionAlign.EIP_POS_RIGHT;
            }
            else if (position[0] == 'l')
            {
                m_positionAlign = EInkPositionAlign.EIP_POS_LEFT;
            }
            else
            {
                m_positionAlign = EInkPositionAlign.EIP_POS_CENTER;
            }
        }

        /// <summary>
        /// Only a value starting with 'f' changes anything. Because there is no else branch, this
        /// parser can clear m_navigable but never set it back to true.
        /// </summary>
        public void ParseNavigable(string navigable)
        {
            if (navigable[0] == 'f')
            {
                m_navigable = false;
            }
        }

        /// <summary>
        /// Uses the shared name table in ParsePressActionEvent. Calling it after
        /// ParseSliderEventTarget replaces the EIPA_UPDATE_VALUE that method may have set.
        /// </summary>
        public void ParsePressAction(string pressAction)
        {
            m_pressAction = ParsePressActionEvent(pressAction);
        }

        /// <summary>
        /// Uses the same table as ParsePressAction but writes the separate empty-state action.
        /// </summary>
        public void ParsePressActionEmpty(string pressActionEmpty)
        {
            m_pressActionEmpty = ParsePressActionEvent(pressActionEmpty);
        }

        /// <summary>
        /// Exact, case-sensitive lookup from attribute name to action. Some names differ from their
        /// members: the "show_svg" family gives the SHOW_POPUP values, the "close" family gives
        /// HIDE_POPUP, and "goto_back" and "back" are separate actions. An unmatched name gives
        /// EIPA_UNKNOWN, which ParseSliderEventTarget checks for.
        /// </summary>
        private EInkPressAction ParsePressActionEvent(string pressActionEvent)
        {
            if (pressActionEvent.CompareTo("exit_game") == 0)
            {
                return EInkPressAction.EIPA_EXIT_GAME;
            }
            else if (pressActionEvent.CompareTo("show_svg") == 0)
            {
                return EInkPressAction.EIPA_SHOW_POPUP;
            }
            else if (pressActionEvent.CompareTo("show_svg_instantly") == 0)
            {
                return EInkPressAction.EIPA_SHOW_POPUP_INSTANTLY;
            }
            else if (pressActionEvent.CompareTo("show_svg_alpha") == 0)
            {
                return EInkPressAction.EIPA_SHOW_POPUP_ALPHA;
            }
            else if (pressActionEvent.CompareTo("goto") == 0)
            {
                return EInkPressAction.EIPA_GOTO_SCREEN;
            }
            else if (pressActionEvent.CompareTo("goto_tab") == 0)
            {
                return EInkPressAction.EIPA_GOTO_SCREEN_TAB;
            }
            else if (pressActionEvent.CompareTo("goto_tab_left") == 0)
            {
                return EInkPressAction.EIPA_GOTO_TAB_LEFT;
            }
            else if (pressActionEvent.CompareTo("goto_tab_right") == 0)
            {
                return EInkPressAction.EIPA_GOTO_TAB_RIGHT;
            }
            else if (pressActionEvent.CompareTo("goto_back") == 0)
            {
                return EInkPressAction.EIPA_GOTO_BACK_SCREEN;
            }
            else if (pressActionEvent.CompareTo("close") == 0)
            {
                return EInkPressAction.EIPA_HIDE_POPUP;
            }
            else if (pressActionEvent.CompareTo("close_instantly") == 0)
            {
                return EInkPressAction.EIPA_HIDE_POPUP_INSTANTLY;
            }
            else if (pressActionEvent.CompareTo("close_alpha") == 0)
            {
                return EInkPressAction.EIPA_HIDE_POPUP_ALPHA;
            }
            else if (pressActionEvent.CompareTo("back") == 0)
            {
                return EInkPressAction.EIPA_BACK_SCREEN;
            }
            else if (pressActionEvent.CompareTo("le_disk_back_sure") == 0)
            {
                return EInkPressAction.EIPA_LE_DISK_BACK_SURE_SCREEN;
            }
            else if (pressActionEvent.CompareTo("delete") == 0)
            {
                return EInkPressAction.EIPA_DELETE;
            }
            else if (pressActionEvent.CompareTo("show_keypad") == 0)
            {
                return EInkPressAction.EIPA_SHOW_KEYPAD;
            }
            else if (pressActionEvent.CompareTo("show_svg_and_keypad") == 0)
            {
                return EInkPressAction.EIPA_SHOW_KEYPAD_AND_SVG;
            }
            else if (pressActionEvent.CompareTo("save_and_back") == 0)
            {
                return EInkPressAction.EIPA_SAVE_AND_BACK_SCREEN;
            }
            else if (pressActionEvent.CompareTo("save_and_close") == 0)
            {
                return EInkPressAction.EIPA_SAVE_AND_HIDE;
            }
            else if (pressActionEvent.CompareTo("car_next") == 0)
            {
                return EInkPressAction.EIPA_CAR_NEXT;
            }
            else if (pressActionEvent.CompareTo("car_prev") == 0)
            {
                return EInkPressAction.EIPA_CAR_PREVIOUS;
            }
            else if (pressActionEvent.CompareTo("other") == 0)
            {
                return EInkPressAction.EIPA_OTHER;
            }
            else if (pressActionEvent.CompareTo("car_buy") == 0)
            {
                return EInkPressAction.EIPA_CAR_BUY;
            }
            else if (pressActionEvent.CompareTo("car_nitro") == 0)
            {
                return EInkPressAction.EIPA_CAR_NITRO;
            }
            else if (pressActionEvent.CompareTo("car_radar") == 0)
            {
                return EInkPressAction.EIPA_CAR_RADAR;
            }
            else if (pressActionEvent.CompareTo("car_repair") == 0)
            {
                return EInkPressAction.EIPA_CAR_REPAIR;
            }
            else if (pressActionEvent.CompareTo("car_upgrade") == 0)
            {
                return EInkPressAction.EIPA_CAR_UPGRADE;
            }
            else if (pressActionEvent.CompareTo("car_refuel") == 0)
            {
                return EInkPressAction.EIPA_CAR_REFUEL;
            }
            else if (pressActionEvent.CompareTo("change_transmission") == 0)
            {
                return EInkPressAction.EIPA_CAR_CHANGE_TRANSMISSION;
            }
            else if (pressActionEvent.CompareTo("play") == 0)
            {
                return EInkPressAction.EIPA_RACE_PLAY;
            }
            else if (pressActionEvent.CompareTo("timeattack_play") == 0)
            {
                return EInkPressAction.EIPA_TIMEATTACK_PLAY;
            }
            else if (pressActionEvent.CompareTo("leveleditor_play") == 0)
            {
                return EInkPressAction.EIPA_LEVELEDITOR_PLAY;
            }
            else if (pressActionEvent.CompareTo("save") == 0)
            {
                return EInkPressAction.EIPA_SAVE;
            }
            else if (pressActionEvent.CompareTo("level_copy") == 0)
            {
                return EInkPressAction.EIPA_LEVEL_COPY;
            }
            else if (pressActionEvent.CompareTo("play_with_mission") == 0)
            {
                return EInkPressAction.EIPA_RACE_PLAY_WITH_MISSION;
            }
            else if (pressActionEvent.CompareTo("race_restart") == 0)
            {
                return EInkPressAction.EIPA_RACE_RESTART;
            }
            else if (pressActionEvent.CompareTo("race_continue_fuel") == 0)
            {
                return EInkPressAction.EIPA_RACE_CONTINUE_FUEL;
            }
            else if (pressActionEvent.CompareTo("race_continue_repair") == 0)
            {
                return EInkPressAction.EIPA_RACE_CONTINUE_REPAIR;
            }
            else if (pressActionEvent.CompareTo("race_quit") == 0)
            {
                return EInkPressAction.EIPA_RACE_QUIT;
            }
            else if (pressActionEvent.CompareTo("theme_next") == 0)
            {
                return EInkPressAction.EIPA_EDITOR_NEXT_THEME;
            }
            else if (pressActionEvent.CompareTo("theme_prev") == 0)
            {
                return EInkPressAction.EIPA_EDITOR_PREV_THEME;
            }
            else if (pressActionEvent.CompareTo("generic_yes") == 0)
            {
                return EInkPressAction.EIPA_GENERIC_YES;
            }
            else if (pressActionEvent.CompareTo("generic_no") == 0)
            {
                return EInkPressAction.EIPA_GENERIC_NO;
            }
            else if (pressActionEvent.CompareTo("generic_ok") == 0)
            {
                return EInkPressAction.EIPA_GENERIC_OK;
            }
            else if (pressActionEvent.CompareTo("ticket_pay") == 0)
            {
                return EInkPressAction.EIPA_RACE_TICKET_PAY;
            }
            else if (pressActionEvent.CompareTo("update_value") == 0)
            {
                return EInkPressAction.EIPA_UPDATE_VALUE;
            }
            else if (pressActionEvent.CompareTo("race_finish_standings") == 0)
            {
                return EInkPressAction.EIPA_RACE_FINISH_STANDINGS;
            }
            else if (pressActionEvent.CompareTo("race_finish_final") == 0)
            {
                return EInkPressAction.EIPA_RACE_FINISH_FINAL;
            }
            else if (pressActionEvent.CompareTo("chat_continue") == 0)
            {
                return EInkPressAction.EIPA_CHAT_CONTINUE;
            }
            else
            {

                return EInkPressAction.EIPA_UNKNOWN;
            }
        }

        /// <summary>
        /// Stored verbatim. The empty-string default remains if this is never called.
        /// </summary>
        public void ParsePressActionSVG(string pressActionSVG)
        {
            m_pressActionSVG = pressActionSVG;
        }

        /// <summary>
        /// Stored verbatim, like ParsePressActionSVG.
        /// </summary>
        public void ParsePressActionEmptySVG(string pressActionEmptySVG)
        {
            m_pressActionEmptySVG = pressActionEmptySVG;
        }

        /// <summary>
        /// The name is resolved through TargetConstants.GetTargetId and only the resulting id is
        /// kept.
        /// </summary>
        public void ParseEventTarget(string eventTarget)
        {
            m_eventTarget = TargetConstants.GetTargetId(eventTarget);
        }

        /// <summary>
        /// Stored verbatim, with no conversion.
        /// </summary>
        public void ParseDefaultValue(string defaultValue)
        {
            m_defaultValue = defaultValue;
        }

        /// <summary>
        /// Exact match on "hide"; any other value, including different casing, selects EIETV_SHOW.
        /// </summary>
        public void ParseVisibleIfEventTargetEmpty(string ifEmpty)
        {
            if (ifEmpty.CompareTo("hide") == 0)
            {
                m_eventTargetVisibility = EInkEventTargetVisibility.EIETV_HIDE;
            }
            else
            {
                m_eventTargetVisibility = EInkEventTargetVisibility.EIETV_SHOW;//any other use show by default show by default
            }
        }

        /// <summary>
        /// Each call first moves the current primary check into m_secondaryConsoleButton and then
        /// picks a new primary. For example, "a" then "b" leaves b as primary and a as secondary,
        /// and a third call drops a. An unrecognised name still does the move but leaves the
        /// primary as it was, so both slots then hold the same check.
        /// </summary>
        public void ParseConsoleButton(string consoleButton)
        {
            //Store in the par
            if (m_consoleButton != null)
            {
                m_secondaryConsoleButton = m_consoleButton;
            }
            //Current button
            if (consoleButton.CompareTo("a") == 0)
            {
                // Stores a method group from InputManager.KEYBOARD_NAVIGATION as the delegate; it
                // is called later with a key rather than now.
                m_consoleButton = InputManager.KEYBOARD_NAVIGATION.IsAKey;
            }
            else if (consoleButton.CompareTo("b") == 0)
            {
                m_consoleButton = InputManager.KEYBOARD_NAVIGATION.IsBKey;
            }
            else if (consoleButton.CompareTo("x") == 0)
            {
                m_consoleButton = InputManager.KEYBOARD_NAVIGATION.IsXKey;
            }
            else if (consoleButton.CompareTo("y") == 0)
            {
                m_consoleButton = InputManager.KEYBOARD_NAVIGATION.IsYKey;
            }
            else if (consoleButton.CompareTo("l") == 0)
            {
                m_consoleButton = InputManager.KEYBOARD_NAVIGATION.IsLeftBumper;
            }
            else if (consoleButton.CompareTo("r") == 0)
            {
                m_consoleButton = InputManager.KEYBOARD_NAVIGATION.IsRightBumper;
            }
            else if (consoleButton.CompareTo("lt") == 0)
            {
                // Two-letter names need exact matches, so "lt" and "ls" do not fall into the
                // single-letter "l" branch above.
                m_consoleButton = InputManager.KEYBOARD_NAVIGATION.IsLeftTrigger;
            }
            else if (consoleButton.CompareTo("rt") == 0)
            {
                m_consoleButton = InputManager.KEYBOARD_NAVIGATION.IsRightTrigger;
            }
            else if (consoleButton.CompareTo("ls") == 0)
            {
                m_consoleButton = InputManager.KEYBOARD_NAVIGATION.IsLeftStick;
            }
            else if (consoleButton.CompareTo("rs") == 0)
            {
                m_consoleButton = InputManager.KEYBOARD_NAVIGATION.IsRightStick;
            }
        }
        /// <summary>
        /// Stored verbatim.
        /// </summary>
        public void ParseBgMotion(string tmpStrParam)
        {
            m_bgMotion = tmpStrParam;
        }

        /// <summary>
        /// Can only turn autoscroll on; a value starting with anything but 't' leaves it as it was.
        /// </summary>
        public void ParseAutoscroll(string tmpStrParam)
        {
            if (tmpStrParam[0] == 't')
            {
                m_autoscroll = true;
            }


        }

        /// <summary>
        /// Can only turn forced upper-case on; other values leave it as it was.
        /// </summary>
        public void ParseTextUppercase(string tmpStrParam)
        {
            if (tmpStrParam[0] == 't')
            {
                m_forceUppercase = true;
            }
        }

        /// <summary>
        /// Replaces the default of 8. Zero or negative values are stored as given, and non-numeric
        /// text throws FormatException.
        /// </summary>
        public void ParseTextMaxLength(string tmpStrParam)
        {
            m_textMaxLength = Int32.Parse(tmpStrParam);
        }

        /// <summary>
        /// Expects "x,y". For example, "3,4" stores X 3 and Y 4 and turns the forced position on,
        /// because X is in 0..14 and Y in 0..15. "15,0" stores the numbers but leaves the flag off.
        /// "3" changes nothing, and "a,b" throws FormatException.
        /// </summary>
        public void ParseForceNavPos(string tmpStrParam)
        {
            string[] xyParams = tmpStrParam.Split(new char[] { ',' });
            if (xyParams.Length == 2)
            {
                m_forcedNavigationXPos = Int32.Parse(xyParams[0]);
                m_forcedNavigationYPos = Int32.Parse(xyParams[1]);
                // The flag is only ever set here, never cleared, so a later out-of-range call
                // keeps an earlier true flag while overwriting the coordinates.
                if (0 <= m_forcedNavigationXPos && m_forcedNavigationXPos < 15
                    && 0 <= m_forcedNavigationYPos && m_forcedNavigationYPos < 16)
                {
                    m_forcedNavigationPosition = true;
                }
            }
        }

        /// <summary>
        /// Turns "x,y;x,y;..." into one Vector2 per segment; for example, "0,1;2,-1" gives [(0,1),
        /// (2,-1)].
        /// </summary>
        private Microsoft.Xna.Framework.Vector2[] GenerateTransitionData(string tmpStrParam)
        {
            //Split move up, down, left, right 
            string[] paramSeparatorByChar = tmpStrParam.Split(new char[] { ';' });
            Microsoft.Xna.Framework.Vector2[] vectorTransition = null;

            // Split always returns at least one element, so for a non-null string this branch
            // always runs and the method returns an array.
            if (paramSeparatorByChar.Length > 0)
            {

                vectorTransition = new Microsoft.Xna.Framework.Vector2[paramSeparatorByChar.Length];
                for (int i = 0; i < paramSeparatorByChar.Length; i++)
                {
                    string[] intWH = paramSeparatorByChar[i].Split(new char[] { ',' });
                    // Each segment must have exactly two comma-separated integers. An empty
                    // segment, such as from an empty string or a trailing ';', throws instead of
                    // being skipped.
                    if (intWH.Length == 2)
                    {
                        vectorTransition[i] = new Microsoft.Xna.Framework.Vector2(Int32.Parse(intWH[0]), Int32.Parse(intWH[1]));
                    }
                    else
                    {
                        throw new Exception("Incorrect number of params");
                    }
                }
            }

            return vectorTransition;
        }

        /// <summary>
        /// Creates the shared transition object on first use. Each direction parser replaces only
        /// its own array, so up, down, left and right can be given in any order.
        /// </summary>
        public void ParseForceNavChangeUp(string tmpStrParam)
        {
            if (m_forcedNavigationTransitionInfo == null)
            {
                m_forcedNavigationTransitionInfo = new NavigationManager.NavigationTransitionInfo();
            }

            m_forcedNavigationTransitionInfo.OnUpTransition = GenerateTransitionData(tmpStrParam);
        }

        /// <summary>
        /// Same lazy creation as ParseForceNavChangeUp; fills only the down transitions.
        /// </summary>
        public void ParseForceNavChangeDown(string tmpStrParam)
        {
            if (m_forcedNavigationTransitionInfo == null)
            {
                m_forcedNavigationTransitionInfo = new NavigationManager.NavigationTransitionInfo();
            }
            m_forcedNavigationTransitionInfo.OnDownTransition = GenerateTransitionData(tmpStrParam);
        }

        /// <summary>
        /// Same lazy creation; fills only the left transitions.
        /// </summary>
        public void ParseForceNavChangeLeft(string tmpStrParam)
        {
            if (m_forcedNavigationTransitionInfo == null)
            {
                m_forcedNavigationTransitionInfo = new NavigationManager.NavigationTransitionInfo();
            }

            m_forcedNavigationTransitionInfo.OnLeftTransition = GenerateTransitionData(tmpStrParam);
        }

        /// <summary>
        /// Same lazy creation; fills only the right transitions.
        /// </summary>
        public void ParseForceNavChangeRight(string tmpStrParam)
        {
            if (m_forcedNavigationTransitionInfo == null)
            {
                m_forcedNavigationTransitionInfo = new NavigationManager.NavigationTransitionInfo();
            }
            m_forcedNavigationTransitionInfo.OnRightTransition = GenerateTransitionData(tmpStrParam);
        }

        /// <summary>
        /// Can only turn the flag on; other values leave it as it was.
        /// </summary>
        public void ParseStartEditingTextOnEnter(string tmpStrParam)
        {
            if (tmpStrParam[0] == 't')
            {
                m_startEditingTextOnEnter = true;
            }
        }

        /// <summary>
        /// The invariant culture makes "0.5" parse the same under every system culture; the value
        /// replaces the -1 default.
        /// </summary>
        public void ParseTextAlphaWavePeriod(string tmpStrParam)
        {
            m_textAlphaWavePeriod = Single.Parse(tmpStrParam, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Only a leading 'r' changes the direction, to EICD_RIGHT; any other value keeps the
        /// current one.
        /// </summary>
        public void ParseCarDirection(string tmpStrParam)
        {
            if (tmpStrParam[0] == 'r')
            {
                m_carDirection = EInkCarDirection.EICD_RIGHT;
            }
        }

        /// <summary>
        /// Only a leading 'n' clears full colour; other values leave it as it was.
        /// </summary>
        public void ParseCarFullColor(string tmpStrParam)
        {
            if (tmpStrParam[0] == 'n')
            {
                m_carFullColor = false;
            }
        }

        /// <summary>
        /// Builds a new list from comma-separated target names, each resolved through
        /// TargetConstants.GetTargetId. For example, "x,y" gives two entries. The previous list is
        /// replaced, not extended.
        /// </summary>
        public void ParseGroups(string tmpStrParam)
        {
            string[] paramSeparatorByChar = tmpStrParam.Split(new char[] { ',' });
            // Split always returns at least one element, so the list is always created before the
            // loop adds to it.
            if (paramSeparatorByChar.Length > 0)
            {
                m_decriptorGroups = new List<TargetConstantsId>();
            }
            foreach (string i in paramSeparatorByChar)
            {
                m_decriptorGroups.Add(TargetConstants.GetTargetId(i));
            }
        }

        /// <summary>
        /// Stored as raw text, with no numeric parsing.
        /// </summary>
        public void ParseXTextOffset(string tmpStrParam)
        {
            m_xTextOffset = tmpStrParam;
        }

        /// <summary>
        /// Integer parse with the current culture, replacing the default of 0.
        /// </summary>
        public void ParseLineSpacing(string tmpStrParam)
        {
            m_lineSpacing = Int32.Parse(tmpStrParam);
        }

        /// <summary>
        /// Order matters: the press action becomes EIPA_UPDATE_VALUE only if it is EIPA_UNKNOWN
        /// when this runs. A press action parsed later still replaces it.
        /// </summary>
        public void ParseSliderEventTarget(string sliderEventTarget)
        {
            //update value if the UPDATE value event is not clear
            if (m_pressAction == EInkPressAction.EIPA_UNKNOWN)
                m_pressAction = EInkPressAction.EIPA_UPDATE_VALUE;

            ParseEventTarget(sliderEventTarget);
        }

        /// <summary>
        /// Replaces only the height component and keeps the current width; invariant-culture
        /// parsing lets "1.5" work everywhere.
        /// </summary>
        public void ParseTouchAreaHeight(string height)
        {
            m_touchArea = new Microsoft.Xna.Framework.Vector2(m_touchArea.X, Single.Parse(height, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Replaces only the width component and keeps the current height.
        /// </summary>
        public void ParseTouchAreaWidth(string width)
        {
            m_touchArea = new Microsoft.Xna.Framework.Vector2(Single.Parse(width, CultureInfo.InvariantCulture), m_touchArea.Y);
        }

        /// <summary>
        /// Resolved through TargetConstants.GetTargetId into its own field, separate from
        /// m_eventTarget.
        /// </summary>
        public void ParseOptionTarget(string optionTarget)
        {
            m_optionTarget = TargetConstants.GetTargetId(optionTarget);
        }

        /// <summary>
        /// Can only turn the flag on; other values leave it as it was.
        /// </summary>
        public void ParseSubtarget(string subtarget)
        {
            if (subtarget[0] == 't')
            {
                m_subtarget = true;
            }
        }

        /// <summary>
        /// Matches only the first letter, so "up" and "u" are the same. Any other letter leaves the
        /// current direction, which is EIAP_NONE by default.
        /// </summary>
        public void ParseAttachmentPoint(string attachmentPoint)
        {
            if (attachmentPoint[0] == 'u')
            {
                m_attachmentDirection = EInkAttachmentDirection.EIAP_UP;
            }
            else if (attachmentPoint[0] == 'd')
            {
                m_attachmentDirection = EInkAttachmentDirection.EIAP_DOWN;
            }
            else if (attachmentPoint[0] == 'l')
            {
                m_attachmentDirection = EInkAttachmentDirection.EIAP_LEFT;
            }
            else if (attachmentPoint[0] == 'r')
            {
                m_attachmentDirection = EInkAttachmentDirection.EIAP_RIGHT;
            }
        }

    }
}
