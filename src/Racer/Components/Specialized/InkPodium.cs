using GameEngine.Racer.Constants;
using GameEngine.Racer.Events;

namespace GameEngine.Racer.Components.Specialized
{
    /// <summary>
    /// This class is used in handling of podium after doing some race and viewing summary
    /// 
    /// Class takes care of three types, which color of background of text to use (red, green, purple), 
    /// whether opponent is player or local (and offering version for player without the player avatar)
    /// </summary>
    internal class InkPodium : InkObject
    {
        private enum BGPosition
        {
            BGP_UNKNOWN     = -1,
            BGP_LEFT        =  0,
            BGP_MIDDLE      =  1,
            BGP_RIGHT       =  2
        }

        private enum PodiumColor
        {
            PC_UNKNOWN      = -1,
            PC_GREEN        =  0,
            PC_PURPLE       =  1
        }

        public enum PodiumType
        {
            PT_PLAYER       =  0,
            PT_OPP          =  1,
            PT_LOCAL        =  2
        }

        private InkLayer m_podium;

        private InkText m_name;
        private InkImage m_avatar;

        private InkImage m_avatarBorder;
        private InkImage m_local;

        private InkImage[,] m_textBg;

        public InkPodium(InkObject parent, InkDecriptor decriptor)
            : base(parent, decriptor)
        {
            // The first index is PodiumColor, the second BGPosition.
            m_textBg = new InkImage[2, 3];

            if (decriptor.m_label.Length > 0)
            {
                m_targetId = TargetConstants.GetTargetId(decriptor.m_label);
                Globals.s_eventManager.RegisterUpdateHandler(m_targetId, HandleEvent, true);
            }

            InkLayer posLayer = Globals.s_compLoader.GetScreen(ScreenEnum.SE_RACE_FINISHED_PODIUM).m_layers[0].Value;
            // The layer is copied with only updatables and images, so each podium has its own
            // elements to show and hide.
            m_podium = new InkLayer(this, posLayer, InkLayer.InkUpdatables() | InkLayer.InkImages());

            foreach (System.Collections.Generic.KeyValuePair<string, InkObject> ink in m_podium.m_elements)
            {
                EInkType inkType = ink.Value.ObjectType;

                // there are different padium images to show, depending on race result (place on podium)...
                if (inkType == EInkType.EIK_IMAGE_PLACE)
                {
                    InkImage inkImage = (InkImage)ink.Value;

                    // compute first dimension parameter - background color
                    PodiumColor podiumColor = PodiumColor.PC_UNKNOWN;
                    // Colour and position come from substrings of the file name; renaming an asset
                    // changes which slot it fills.
                    if (inkImage.Filename.Contains("_noshadow_"))  // greenish        
                    {
                        podiumColor = PodiumColor.PC_GREEN;
                    }
                    else if (inkImage.Filename.Contains("_purple_"))
                    {
                        podiumColor = PodiumColor.PC_PURPLE;
                    }

                    // compute second dimension parameter - position
                    BGPosition bgPosition = BGPosition.BGP_UNKNOWN;
                    if (inkImage.Filename.Contains("_left")) 
                    {
                        bgPosition = BGPosition.BGP_LEFT;   
                    }
                    else if (inkImage.Filename.Contains("_middle"))
                    {
                        bgPosition = BGPosition.BGP_MIDDLE;
                    }
                    else if( inkImage.Filename.Contains("_right"))
                    {
                        bgPosition = BGPosition.BGP_RIGHT;
                    }

                    // An image missing either the colour or the position is taken as the avatar
                    // border or the local image instead.
                    if (bgPosition != BGPosition.BGP_UNKNOWN && podiumColor != PodiumColor.PC_UNKNOWN)
                    {
                        m_textBg[(int)podiumColor, (int)bgPosition] = inkImage;
                    }
                    else
                    {
                        if (inkImage.Filename.Contains("border"))
                        {
                            m_avatarBorder = inkImage;
                        }
                        else if (inkImage.Filename.Contains("local"))
                        {
                            m_local = inkImage;
                        }
                    }
                }

                // ...but only text background for opponents name color completely changes
                // text is updatable - name
                if (inkType == EInkType.EIK_TEXT_UPDATABLE || inkType == EInkType.EIK_IMAGE_UPDATABLE_PLACE || inkType == EInkType.EIK_IMAGE_PLACE)
                {
                    ink.Value.SetSubtarget(EventTargetId);
                }
            }

            // The avatar is taken from the third last element and the name from the first, so the
            // order of elements in the layer decides them.
            m_avatar = m_podium.m_elements[m_podium.m_elements.Count - 3].Value as InkImage;
            m_name = m_podium.m_elements[0].Value as InkText;
        }

        public override void OnRenderTest(float x = 0, float y = 0)
        {
            m_podium.OnRenderTest(x + X + AlignOffsetX, y + Y + AlignOffsetY);
        }

        public override bool HandleEvent(ValueUpdateEvent valueUpdate)
        {
            if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_PODIUM)
            {
                ChangeTextBGColor(valueUpdate.m_podiumType);
                SetLocalOpponent(valueUpdate.m_podiumType);
            }

            return true;
        }

        /// <summary>
        /// Changing background of opponents name between two possible values
        /// </summary>
        /// <param name="podiumType">type of podium - player, opponent</param>
        private void ChangeTextBGColor(PodiumType podiumType)
        {
            // The green set shows for the player and the purple set for others; a missing
            // background image throws here.
            bool isPlayer = podiumType == PodiumType.PT_PLAYER;

            m_textBg[(int)PodiumColor.PC_GREEN, (int)BGPosition.BGP_LEFT].Visible  = isPlayer;
            m_textBg[(int)PodiumColor.PC_GREEN, (int)BGPosition.BGP_MIDDLE].Visible= isPlayer;
            m_textBg[(int)PodiumColor.PC_GREEN, (int)BGPosition.BGP_RIGHT].Visible = isPlayer;

            m_textBg[(int)PodiumColor.PC_PURPLE, (int)BGPosition.BGP_LEFT].Visible  = !isPlayer;
            m_textBg[(int)PodiumColor.PC_PURPLE, (int)BGPosition.BGP_MIDDLE].Visible= !isPlayer;
            m_textBg[(int)PodiumColor.PC_PURPLE, (int)BGPosition.BGP_RIGHT].Visible = !isPlayer;
        }

        /// <summary>
        /// Switching off avatar and border for opponent name and switch on local opponent image and vice versa
        /// </summary>
        /// <param name="podiumType">type of podium - player, opponent, local opponent</param>
        private void SetLocalOpponent(PodiumType podiumType)
        {
            // The local image replaces the name, avatar and border, and is hidden for every other
            // type.
            bool isLocal = podiumType == PodiumType.PT_LOCAL;

            m_local.Visible = isLocal;
            m_name.Visible = !isLocal;
            m_avatar.Visible = !isLocal;
            m_avatarBorder.Visible = !isLocal;
        }
    }
}
