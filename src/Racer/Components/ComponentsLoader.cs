/*
 * Loads and caches the game's UI screens and reusable component layers from .ink files under the
 * svgs folder. Screens are parsed into an array indexed by ScreenEnum, either on first request
 * through GetScreen or all at once through LoadScreens, which then attaches navigation managers to
 * the screens listed in m_navigableScreens. Components are loaded folder by folder in increments
 * via LoadAllComponents, with m_lastLoadedGroup and m_lastLoadedComponent carrying progress
 * between calls. GetButton later searches the loaded "btns" entries. Names and file lists come
 * from a ComponentsLoaderData populated in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameEngine.Racer.Components
{
    internal class ComponentsLoader
    {
        /// <summary>
        /// SE_NUM is used as the number of screen ids, sizing m_screens and bounding every screen
        /// loop.
        /// </summary>
        private const int ScreenCount = (int)ScreenEnum.SE_NUM;

        /// <summary>
        /// One entry is appended per LoadComponents call, keyed by folder name, so a folder loaded
        /// over several steps appears as several entries, each holding only that step's slice of
        /// name-to-layer pairs.
        /// </summary>
        private List<KeyValuePair<string, List<KeyValuePair<string, InkLayer>>>> m_components;
        private SVGParser[] m_screens;
        private ComponentsLoaderData m_data;
        /// <summary>
        /// Progress markers for stepped loading: the index of the next component to load and the
        /// group last passed to LoadAllComponents. Both start at -1, and a change of group resets
        /// the component index to 0.
        /// </summary>
        private int m_lastLoadedComponent = -1;
        private int m_lastLoadedGroup = -1;

        /// <summary>
        /// Screens that get a navigation manager in LoadScreens, with per-screen options passed to
        /// CreateNavigationManager; fields left unset keep their defaults, so Type is Both and the
        /// flags are false.
        /// </summary>
        private List<ScreenNavigationConfig> m_navigableScreens = new List<ScreenNavigationConfig>() 
        {
            new ScreenNavigationConfig() { Screen = ScreenEnum.SE_PROFILES },
            new ScreenNavigationConfig() { Screen = ScreenEnum.SE_POPUP_EDIT_PROFILE },
            new ScreenNavigationConfig() { Screen = ScreenEnum.SE_OPTIONS, Type = NavigationType.Vertical },
            new ScreenNavigationConfig() { Screen = ScreenEnum.SE_ABOUT },
            new ScreenNavigationConfig() { Screen = ScreenEnum.SE_MAIN_MENU },
            new ScreenNavigationConfig() { Screen = ScreenEnum.SE_VIRTUAL_KEYBOARD },
            new ScreenNavigationConfig() { Screen = ScreenEnum.SE_POPUP_DEFAULT },
            new ScreenNavigationConfig() { Screen = ScreenEnum.SE_POPUP_DEFAULT_ONE_BTN },
            new ScreenNavigationConfig() { Screen = ScreenEnum.SE_POPUP_CAR_PAINT, IgnorePreviousScreenPositionReset = true },
            new ScreenNavigationConfig() { Screen = ScreenEnum.SE_POPUP_LOW_FUEL },
            new ScreenNavigationConfig() { Screen = ScreenEnum.SE_POPUP_RACE },
            new ScreenNavigationConfig() { Screen = ScreenEnum.SE_SELECT_MUSIC },
            new ScreenNavigationConfig() { Screen = ScreenEnum.SE_CAR_NEW , UseOldPosition = true},
            new ScreenNavigationConfig() { Screen = ScreenEnum.SE_DEBUG_MENU },
            new ScreenNavigationConfig() { Screen = ScreenEnum.SE_POPUP_NO_FUEL },
            new ScreenNavigationConfig() { Screen = ScreenEnum.SE_POPUP_RACE_NO_CASH },
            new ScreenNavigationConfig() { Screen = ScreenEnum.SE_POPUP_WRECKED },
            new ScreenNavigationConfig() { Screen = ScreenEnum.SE_POPUP_HI_DAMAGE },
            new ScreenNavigationConfig() { Screen = ScreenEnum.SE_CAREERMODE_MAP },
            new ScreenNavigationConfig() { Screen = ScreenEnum.SE_CAREER_MAP },
            new ScreenNavigationConfig() { Screen = ScreenEnum.SE_CAREER_MAP_FINAL },
            new ScreenNavigationConfig() { Screen = ScreenEnum.SE_POPUP_MISSION_1_ITEM },
            new ScreenNavigationConfig() { Screen = ScreenEnum.SE_POPUP_MISSION_2_ITEMS },
            new ScreenNavigationConfig() { Screen = ScreenEnum.SE_POPUP_MISSION_3_ITEMS },
            new ScreenNavigationConfig() { Screen = ScreenEnum.SE_POPUP_MISSION_BETTER_PLACE },
            new ScreenNavigationConfig() { Screen = ScreenEnum.SE_POPUP_MISSION_DAMAGE },
            new ScreenNavigationConfig() { Screen = ScreenEnum.SE_POPUP_MISSION_PLACE },
            new ScreenNavigationConfig() { Screen = ScreenEnum.SE_RACE_FINISHED_CAREERMODE, UseOldPosition = true},
            new ScreenNavigationConfig() { Screen = ScreenEnum.SE_RACE_FINISHED_STANDINGS },
            new ScreenNavigationConfig() { Screen = ScreenEnum.SE_RACE_FINISHED_FINAL_LOSE },
            new ScreenNavigationConfig() { Screen = ScreenEnum.SE_RACE_FINISHED_FINAL_WIN },
            new ScreenNavigationConfig() { Screen = ScreenEnum.SE_CAREERMODE_CAR_INT , UseOldPosition = true},
            new ScreenNavigationConfig() { Screen = ScreenEnum.SE_CAREERMODE_STANDINGS },
            new ScreenNavigationConfig() { Screen = ScreenEnum.SE_HUD_TIME_ATTACK },
            new ScreenNavigationConfig() { Screen = ScreenEnum.SE_TIMEATTACK_CAR_INT, UseOldPosition = true},
            new ScreenNavigationConfig() { Screen = ScreenEnum.SE_TIMEATTACK_MAP },
            new ScreenNavigationConfig() { Screen = ScreenEnum.SE_RACE_FINISHED_TIMEATTACK },
            new ScreenNavigationConfig() { Screen = ScreenEnum.SE_HUD_LEVEL_EDITOR },
            new ScreenNavigationConfig() { Screen = ScreenEnum.SE_POPUP_EDIT_THEME },
            new ScreenNavigationConfig() { Screen = ScreenEnum.SE_POPUP_ENTER_CODE, CheckIfAnyButtonIsSelected = true },
            new ScreenNavigationConfig() { Screen = ScreenEnum.SE_LEVELEDITOR_CAR_INT, UseOldPosition = true},
            new ScreenNavigationConfig() { Screen = ScreenEnum.SE_LEVELEDITOR_LEVEL_EDIT, IsScrollable = true },
            new ScreenNavigationConfig() { Screen = ScreenEnum.SE_CAUGHT_BY_THE_POLICE_EDITOR },
            new ScreenNavigationConfig() { Screen = ScreenEnum.SE_CAR_WRECKED, UseOldPosition = true },
            new ScreenNavigationConfig() { Screen = ScreenEnum.SE_CAUGHT_BY_THE_POLICE, UseOldPosition = true },
            new ScreenNavigationConfig() { Screen = ScreenEnum.SE_OUT_OF_FUEL, UseOldPosition = true },
            new ScreenNavigationConfig() { Screen = ScreenEnum.SE_PAUSE_MENU, UseOldPosition = true }
        };

        public enum NavigationType
        {
            Both,
            Vertical,
            Horizontal
        }

        public struct ScreenNavigationConfig
        {
            public ScreenEnum Screen;
            public NavigationType Type;
            public bool UseOldPosition;
            public bool IsScrollable;
            public bool IgnorePreviousScreenPositionReset;
            public bool CheckIfAnyButtonIsSelected;
        }

        public ComponentsLoader()
        {
            m_components = new List<KeyValuePair<string, List<KeyValuePair<string, InkLayer>>>>();
            m_screens = new SVGParser[ScreenCount];
            m_data = new ComponentsLoaderData();
            
            // The data lists are populated here, before any lookup, because every method reads
            // ScreensList, ComponentsGroups or ComponentsLists.
            m_data.PopulateLists();
        }

        ~ComponentsLoader()
        {
        }

        /// <summary>
        /// Returns the first id from SE_ABOUT upward whose listed name equals screenName or, when
        /// another language is active, screenName with the language code appended; null, empty or
        /// unmatched names give SE_UNKNOWN. Both forms are tested for each id in turn, so an
        /// earlier id matching the suffixed name wins over a later exact match.
        /// </summary>
        public ScreenEnum GetScreenId(string screenName)
        {
            if(screenName == null || screenName.Length == 0)
            {
                return ScreenEnum.SE_UNKNOWN;
            }

            string searchedName = "";

            if (m_data.OtherLanguage)
            {
                searchedName = screenName + m_data.LanguageCode;
            }                            

            for (ScreenEnum i = ScreenEnum.SE_ABOUT; (int)i < ScreenCount; i++)
            {
                if (m_data.ScreensList[(int)i].CompareTo(screenName) == 0)
                {
                    return i;
                }
                else if (m_data.OtherLanguage && m_data.ScreensList[(int)i].CompareTo(searchedName) == 0)
                {
                    return i;
                }                
            }

            return ScreenEnum.SE_UNKNOWN;
        }

        /// <summary>
        /// Loads only the two splash screens so they exist before the full LoadScreens pass;
        /// screens already loaded are kept as they are.
        /// </summary>
        public void EarlyLoadScreens()
        {
            ScreenEnum screen = ScreenEnum.SE_SPLASH_LOGOS;

            if (!IsScreenLoaded(screen))
            {
                LoadScreen(screen);
            }

            screen = ScreenEnum.SE_SPLASH_IMAGE;

            if (!IsScreenLoaded(screen))
            {
                LoadScreen(screen);
            }
        }

        public void LoadScreens()
        {
            for (ScreenEnum i = ScreenEnum.SE_ABOUT; (int)i < ScreenCount; i++)
            {
                if (!IsScreenLoaded(i))
                {
                    LoadScreen(i);
                }
            }

            // Navigation managers are attached after the loop so every screen is parsed first; the
            // null check skips any configured screen whose slot is still empty.
            foreach (var config in m_navigableScreens)
            {
                if (m_screens[(int)config.Screen] != null)
                    m_screens[(int)config.Screen].CreateNavigationManager(config);
            }
        }

        /// <summary>
        /// Parses the screen on first request and returns the cached parser afterwards; SE_UNKNOWN
        /// yields null instead of indexing the array.
        /// </summary>
        public SVGParser GetScreen(ScreenEnum screenId)
        {
            if (screenId == ScreenEnum.SE_UNKNOWN)
            {
                return null;
            }

            if (!IsScreenLoaded(screenId))
            {
                LoadScreen(screenId);
            }

            return m_screens[(int)screenId];
        }

        private void LoadScreen(ScreenEnum screenId)
        {
            // A list name of "x" resolves to svgs/x.ink, and the new parser replaces whatever was
            // in that slot.
            m_screens[(int)screenId] = new SVGParser("svgs/" + m_data.ScreensList[(int)screenId] + ".ink", screenId);
        }

        private bool IsScreenLoaded(ScreenEnum screenId)
        {
            if (m_screens[(int)screenId] == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Loads one step's share of the components in the given group, while group indexes at or
        /// beyond ComponentsGroups.Count do nothing. Steps for one group should come in increasing
        /// order, because the component index resets only when the group changes.
        /// </summary>
        public void LoadAllComponents(int group, int step, int totalSteps = 10)
        {
            if (group < m_data.ComponentsGroups.Count)
            {
                if (group != m_lastLoadedGroup)
                {
                    m_lastLoadedGroup = group;
                    m_lastLoadedComponent = 0;
                }

                string componentsFolder = m_data.ComponentsGroups[group];

                LoadComponents(componentsFolder, step, totalSteps);
            }            
        }

        public InkLayer GetButton(string buttonName)
        {
            if (buttonName == null || buttonName.Length == 0)
            {
                return null;
            }

            // Only the query is lowercased; keys are compared case-sensitively, so a stored name
            // containing capitals never matches.
            buttonName = buttonName.ToLower();

            string searchedName = "";

            if (m_data.OtherLanguage)
            {
                searchedName = buttonName + m_data.LanguageCode;
            }

            // Every "btns" entry is searched because a stepped load splits the folder over several
            // entries; the first pair matching either the plain or the language-suffixed name is
            // returned.
            foreach (var c in m_components)
            {
                if (c.Key.Equals("btns"))
                {
                    foreach (var b in c.Value)
                    {
                        if (b.Key.Equals(buttonName))
                        {
                            return b.Value;
                        }
                        else if (m_data.OtherLanguage && b.Key.Equals(searchedName))
                        {
                            return b.Value;
                        }
                    }
                }
            }

            return null;
        }

        private void LoadComponents(string componentsFolder, int step, int totalSteps)
        {
            // Steps at or beyond totalSteps are ignored.
            if (step < totalSteps)
            {
                string dirName = "svgs/" + componentsFolder;

                foreach (var c in m_data.ComponentsLists)
                {
                    if (c.Key.Equals(componentsFolder))
                    {
                        List<KeyValuePair<string, InkLayer>> components = new List<KeyValuePair<string, InkLayer>>();

                        // Cumulative end index for this step, using integer division. With 25
                        // components and 10 steps the chunk is 2, so step 0 stops at 2 and step 8
                        // at 18, and step 9 takes all 25 by the last-step rule. With 5 components
                        // the chunk is 0, so nothing loads until the last step loads all 5.
                        int toLoad = c.Value.Count / totalSteps * (step + 1);

                        // The second test pulls the remainder into the current step when less than
                        // one chunk would otherwise be left.
                        if (step == totalSteps - 1 || toLoad >= c.Value.Count - c.Value.Count / totalSteps)
                        {
                            toLoad = c.Value.Count;
                        }

                        // Starts where the previous step stopped; a step whose end index is not
                        // past that point loads nothing but still appends an empty entry below.
                        for (int i = m_lastLoadedComponent; i < toLoad && i < c.Value.Count; i++)
                        {
                            string fileName = c.Value[i];
                            SVGParser parser = new SVGParser(dirName + "/" + fileName + ".ink", ScreenEnum.SE_UNKNOWN);

                            // Only the first layer of each parsed file is kept as the component.
                            components.Add(new KeyValuePair<string, InkLayer>(fileName, parser.m_layers[0].Value));

                            m_lastLoadedComponent++;
                        }

                        m_components.Add(new KeyValuePair<string, List<KeyValuePair<string, InkLayer>>>(componentsFolder, components));

                        // Stops after the first list whose key matches the folder; a folder
                        // without a list adds nothing.
                        return;
                    }
                }
            }            
        }
    }
}
