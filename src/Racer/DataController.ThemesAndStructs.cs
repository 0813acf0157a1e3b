/*
 * Cycles the level editor's road theme through the segment schemes. Each step sends the theme's
 * localized name and image to a UI label target. A committed change also writes the theme into the
 * save game's temporary track and republishes that track's code. The file also holds nested data
 * types: EndRaceData records which car sits in each finishing slot, and PopupStack is a bounded,
 * generic stack of popup entries that hands back a fixed default entry when it is empty or when
 * one pop has been told to be skipped. The enums list the popup, tooltip and HUD popup kinds.
 */
#region Using Statements

using System;
using System.Collections.Generic;
using GameEngine.Engine.input;
using GameEngine.Racer.Constants;
using GameEngine.Racer.Events;
using GameEngine.Racer.Level;
using Microsoft.Xna.Framework.Input;

#endregion

namespace GameEngine.Racer
{
    internal partial class DataController : IButtonHandler, IKeyHandler
    {
        /// <summary>
        /// Steps one scheme back and wraps from ESS_MEADOW round to ESS_NIGHT_CITY; passing true
        /// updates only the temporary label and leaves the saved track untouched.
        /// </summary>
        private void PreviousLevelEditorRoadTheme()
        {
            if (m_levelEditorRoadTheme == GamePlayState.EnumSegmentScheme.ESS_MEADOW)
            {
                SetLevelEditorRoadTheme((int)GamePlayState.EnumSegmentScheme.ESS_NIGHT_CITY, true);
            }
            else
            {
                // Decrementing the enum moves to the member whose value is one lower, so the
                // schemes between the two ends are visited in value order; SetLevelEditorRoadTheme
                // then assigns the same value again.
                --m_levelEditorRoadTheme;
                SetLevelEditorRoadTheme((int)m_levelEditorRoadTheme, true);
            }
        }

        /// <summary>
        /// Mirror of PreviousLevelEditorRoadTheme: steps forward and wraps from ESS_NIGHT_CITY back
        /// to ESS_MEADOW, again as a temporary change.
        /// </summary>
        private void NextLevelEditorRoadTheme()
        {
            if (m_levelEditorRoadTheme == GamePlayState.EnumSegmentScheme.ESS_NIGHT_CITY)
            {
                SetLevelEditorRoadTheme((int)GamePlayState.EnumSegmentScheme.ESS_MEADOW, true);
            }
            else
            {
                ++m_levelEditorRoadTheme;
                SetLevelEditorRoadTheme((int)m_levelEditorRoadTheme, true);
            }
        }

        /// <summary>
        /// When tmp is true only the TCI_SELECT_THEME_TMP label is updated. When false the
        /// TCI_SELECT_THEME label is updated, the theme is stored in the temporary track, and the
        /// regenerated code is sent to TCI_LEVELEDITOR_TRACK_CODE.
        /// </summary>
        private void SetLevelEditorRoadTheme(int newTheme, bool tmp)
        {
            var textLabelId = tmp
                ? TargetConstantsId.TCI_SELECT_THEME_TMP
                : TargetConstantsId.TCI_SELECT_THEME;

            // The field must be assigned before the name dispatch below, because
            // GetLevelEditorRoadTheme reads the field, not the argument.
            m_levelEditorRoadTheme = (GamePlayState.EnumSegmentScheme)newTheme;
            Globals.s_eventManager.DispatchEvent(textLabelId, new ValueUpdateEvent(GetLevelEditorRoadTheme(), ValueUpdateEvent.ValueUpdateType.VUT_STRING));
            // Second update on the same target passes newTheme together with ILC_RACE_THEME, so
            // the image is chosen by the theme's integer value.
            Globals.s_eventManager.DispatchEvent(textLabelId, new ValueUpdateEvent(ImageListConstants.ILC_RACE_THEME, newTheme,
                ValueUpdateEvent.ImageUpdateFlags.IUF_SPECIFIC));

            if (!tmp)
            {
                // The track code is read after SetTheme, so it already reflects the new theme.
                var trackStruct = Globals.s_saveGame.GetTmpTrackStruct();
                trackStruct.SetTheme(newTheme);
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_LEVELEDITOR_TRACK_CODE, new ValueUpdateEvent(trackStruct.GetSavedTrackCode(), ValueUpdateEvent.ValueUpdateType.VUT_STRING));
            }
        }

        /// <summary>
        /// Returns the localized display name of the current theme; a value outside the eight
        /// listed schemes falls through to the empty return.
        /// </summary>
        private string GetLevelEditorRoadTheme()
        {
            switch (m_levelEditorRoadTheme)
            {
                case GamePlayState.EnumSegmentScheme.ESS_MEADOW: return Globals.s_textDict.GetStringById((int)TextLabels.TEXT_MEADOW);
                case GamePlayState.EnumSegmentScheme.ESS_MOUNTAINS: return Globals.s_textDict.GetStringById((int)TextLabels.TEXT_MOUNTAINS);
                case GamePlayState.EnumSegmentScheme.ESS_SEASIDE: return Globals.s_textDict.GetStringById((int)TextLabels.TEXT_SEASIDE);
                case GamePlayState.EnumSegmentScheme.ESS_DESERT: return Globals.s_textDict.GetStringById((int)TextLabels.TEXT_DESERT);
                case GamePlayState.EnumSegmentScheme.ESS_FOREST: return Globals.s_textDict.GetStringById((int)TextLabels.TEXT_FOREST);
                case GamePlayState.EnumSegmentScheme.ESS_RESORT: return Globals.s_textDict.GetStringById((int)TextLabels.TEXT_RESORT);
                case GamePlayState.EnumSegmentScheme.ESS_ANCIENT: return Globals.s_textDict.GetStringById((int)TextLabels.TEXT_ANCIENT);
                case GamePlayState.EnumSegmentScheme.ESS_NIGHT_CITY: return Globals.s_textDict.GetStringById((int)TextLabels.TEXT_NIGHT_CITY);
                default: break;
            }
            return "";
        }

        private MenuPopupData CreatePopupData(PopupType popupType, int target)
        {
            return new MenuPopupData { PopupTarget = target, PopupType = popupType };
        }

        #region structs, enums

        public struct EndRaceData
        {
            public Car[] m_car;
            public int m_playerPosition;
            public int[] m_npcsPosition;


            /// <summary>
            /// C# requires every struct field to be assigned before an instance method such as
            /// Reset can be called, hence the placeholder 0 for m_playerPosition. Reset then sets
            /// it to 19, and the last line overwrites it with playerPosition. The arrays give 10
            /// car slots and 4 NPC positions.
            /// </summary>
            public
                EndRaceData(int playerPosition)
            {
                m_car = new Car[10];
                m_npcsPosition = new int[4];
                m_playerPosition = 0;
                Reset();
                m_playerPosition = playerPosition;
            }

            /// <summary>
            /// Empties all car slots, marks each NPC position as -1 and sets the player position to
            /// 19; the array lengths stay as allocated.
            /// </summary>
            public void Reset()
            {
                for (var i = 0; i < (m_car.Length); ++i)
                    m_car[i] = null;
                for (var i = 0; i < (m_npcsPosition.Length); ++i)
                    m_npcsPosition[i] = -1;
                m_playerPosition = 19;
            }

            /// <summary>
            /// Returns the slot index of the first non-null car whose owner id equals name, or -1
            /// if there is none. Example: with cars in slots 0 and 1 and the slot-1 car owned by id
            /// 5, GetPosition(5) skips slot 0 and returns 1.
            /// </summary>
            public int GetPosition(int name)
            {
                for (var i = 0; i < m_car.Length; ++i)
                {
                    if (m_car[i] != null && m_car[i].GetOwnerId() == name)
                        return i;
                }

                return -1;
            }
        }

        protected class PopupData<PT>
        {
            public int PopupTarget;
            public PT PopupType;
        }

        protected class MenuPopupData : PopupData<PopupType>
        {
        }

        /// <summary>
        /// Bounded last-in, first-out stack of popup entries. The default entry given to the
        /// constructor is what Peek and Pop return whenever there is no real entry to give.
        /// </summary>
        protected class PopupStack<PD, PT> where PD : PopupData<PT>
        {
            private const int SIZE = 15;
            private PD m_defaultPopupData;
            private bool m_ignoreNextPop;
            private List<PD> m_popups;

            public PopupStack(PD defaultPopupType)
            {
                m_popups = new List<PD>(SIZE);
                m_defaultPopupData = defaultPopupType;
            }

            /// <summary>
            /// Accepts an entry only while Count + 1 &lt; SIZE, so at most 14 entries are held. At
            /// Count 13 the test is 14 &lt; 15 and the entry is added; at Count 14 it is 15 &lt;
            /// 15, and Push returns false without storing anything.
            /// </summary>
            public bool Push(PD popupData)
            {
                if (m_popups.Count + 1 < SIZE)
                {
                    m_popups.Add(popupData);
                    return true;
                }

                return false;
            }

            public PD Peek()
            {
                if (m_popups.Count > 0)
                {
                    return m_popups[m_popups.Count - 1];
                }

                return m_defaultPopupData;
            }

            /// <summary>
            /// Scans from the top of the stack down for any entry of the given type; duplicates can
            /// exist because Push does not check for them.
            /// </summary>
            public bool Contains(PT popupType)
            {
                for (var i = m_popups.Count - 1; i >= 0; i--)
                {
                    if (m_popups[i].PopupType.Equals(popupType))
                        return true;
                }
                return false;
            }

            /// <summary>
            /// Returns the depth of the topmost entry with the given type, counting the top as 0,
            /// or -1 if none matches. Example: with three entries and the only match at list index
            /// 0, the result is 3 - 1 - 0 = 2.
            /// </summary>
            public int ItemPosition(PT popupType)
            {
                for (var i = m_popups.Count - 1; i >= 0; i--)
                {
                    if (m_popups[i].PopupType.Equals(popupType))
                        return m_popups.Count - 1 - i;
                }
                return -1;
            }

            /// <summary>
            /// A pending ignore flag swallows exactly one Pop: that call clears the flag, removes
            /// nothing and returns the default entry. Otherwise the top entry is removed and
            /// returned, or the default comes back when the stack is empty.
            /// </summary>
            public PD Pop()
            {
                if (m_ignoreNextPop)
                {
                    m_ignoreNextPop = false;
                    return m_defaultPopupData;
                }

                if (m_popups.Count > 0)
                {
                    var currentPopup = m_popups[m_popups.Count - 1];
                    m_popups.RemoveAt(m_popups.Count - 1);

                    return currentPopup;
                }

                return m_defaultPopupData;
            }

            public int Count
            {
                get { return m_popups.Count; }
            }

            /// <summary>
            /// Only the entries are removed; a pending ignore flag survives Clear and still
            /// swallows the next Pop.
            /// </summary>
            public void Clear()
            {
                m_popups.Clear();
            }

            /// <summary>
            /// Arms the flag that the next Pop consumes; calling this twice still skips only one
            /// Pop, since the flag is a single boolean.
            /// </summary>
            public void IgnoreNextPop()
            {
                m_ignoreNextPop = true;
            }

            public void ResetIgnoreNextPopFlag()
            {
                m_ignoreNextPop = false;
            }
        }

        private enum TooltipType
        {
            TT_RACE_POINTS_REQUIRED,
            TT_NUM
        }

        /// <summary>
        /// PT_UNKNOWN sits at -1, outside the counted range. PT_NUM follows the last real type, so
        /// it equals the number of types numbered from 0.
        /// </summary>
        public enum PopupType
        {
            PT_UNKNOWN = -1,
            PT_EXIT_GAME = 0,
            PT_EDIT_PROFILE,
            PT_DELETE_PROFILE,
            PT_DELETE_TRACK,
            PT_LOW_FUEL,
            PT_NO_FUEL,
            PT_HIGH_DAMAGE,
            PT_WRECKED,
            PT_QUIT,
            PT_RESTART,
            PT_ENGINE_UPGRADE,
            PT_STEERING_UPGRADE,
            PT_BUMPERS_UPGRADE,
            PT_RADAR_UPGRADE,
            PT_NITRO_UPGRADE,
            PT_NEW_CAR,
            PT_CAR_INFO_ENGINE,
            PT_CAR_INFO_STEERING,
            PT_CAR_INFO_BUMPERS,
            PT_REFUEL,
            PT_REFUEL_INGAME,
            PT_REPAIR,
            PT_REPAIR_INGAME,
            PT_NOT_ENOUGH_CASH,
            PT_RACE_POPUP,
            PT_RACE_POPUP_NO_CASH,
            PT_MISSION_POPUP,
            PT_MUSIC_SELECTION_POPUP,
            PT_TICKET,
            PT_TICKET_EDITOR,
            PT_OUT_OF_FUEL,
            PT_CAR_WRECKED,
            PT_FINISHED,
            PT_FINISHED_STANDINGS,
            PT_TIMEATTACK_FINISHED,
            PT_EDITOR_FINISHED,
            PT_MOCKING_GAME,
            PT_EDITOR_THEME_SELECTION,
            PT_EDITOR_NEW_LEVEL_NO_FREE_DISK,
            PT_EDITOR_COPY_NO_FREE_DISK,
            PT_EDITOR_ARE_YOU_SURE,
            PT_OPTIONS,
            PT_ENTER_CODE_CREATE,
            PT_ENTER_CODE_EDIT,
            PT_NUM
        }

        /// <summary>
        /// Values are explicit and skip 1, so HPT_NUM becomes 3, one past
        /// HPT_POLICE_CATCH_PROGRESS, rather than the number of named kinds.
        /// </summary>
        private enum HudPopupType
        {
            HPT_NONE = 0,
            HPT_POLICE_CATCH_PROGRESS = 2,
            HPT_NUM
        }

        #endregion
    }
}
