/*
 * Holds the roadside decorations: a library of animation templates keyed by name and loaded once
 * from a list file, plus rows of placed objects for each theme on the left and right of the road,
 * built from level layout files. LoadFancies builds a theme's rows and its list of animated
 * objects. SetFancies then points the active fields at one theme's lists, and OnUpdate and the
 * GetSeq accessors read only that active selection. SetFancies copies list references, so it must
 * run after LoadFancies for the same theme, or it keeps lists that a later load replaces.
 * Deinitialize empties all collections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using System.IO;

namespace GameEngine.Racer.RoadFactory
{
    class FanciesContainer
    {       
        /// <summary>
        /// Template library keyed by the exact text of each line in the list file. LoadSequence
        /// builds a new AnimObject from a template for each placement, while the people,
        /// collectible and tunnel additions put the library's own instances into the update lists.
        /// </summary>
        private Dictionary<string, AnimObject> m_anims = new Dictionary<string, AnimObject>();
        private List<AnimObject> m_animToUpdate = new List<AnimObject>();

        /// <summary>
        /// Alias of one theme's update list, chosen by SetFancies; OnUpdate advances only the
        /// objects in it.
        /// </summary>
        private List<AnimObject> m_animsToUpdateDefault;
        private List<AnimObject> m_animsToUpdateCommon = new List<AnimObject>();
        /// <summary>
        /// Per-theme lists of objects to animate each frame. LoadFancies replaces each one with a
        /// new list returned by LoadSequence.
        /// </summary>
        private List<AnimObject> m_animsToUpdateMeadow = new List<AnimObject>();
        private List<AnimObject> m_animsToUpdateSeaside = new List<AnimObject>();
        private List<AnimObject> m_animsToUpdateDesert = new List<AnimObject>();
        private List<AnimObject> m_animsToUpdateMountains = new List<AnimObject>();
        private List<AnimObject> m_animsToUpdateForest = new List<AnimObject>();
        private List<AnimObject> m_animsToUpdateResort = new List<AnimObject>();
        private List<AnimObject> m_animsToUpdateFinal = new List<AnimObject>();
        private List<AnimObject> m_animsToUpdateAnicent = new List<AnimObject>();
        private List<AnimObject> m_animsToUpdateNight = new List<AnimObject>();

        /// <summary>
        /// Active left and right rows, aliased by SetFancies to one theme's pair. GetSeqLeft and
        /// GetSeqRight index them by row number.
        /// </summary>
        private List<AnimSequence> m_defaultSeqLeft;
        private List<AnimSequence> m_defaultSeqRight;
        /// <summary>
        /// Per-theme rows with one AnimSequence per line of the theme's layout file. They stay null
        /// until LoadFancies runs for that theme.
        /// </summary>
        private List<AnimSequence> m_meadowSeqLeft;
        private List<AnimSequence> m_meadowSeqRight;
        private List<AnimSequence> m_seasideSeqLeft;
        private List<AnimSequence> m_seasideSeqRight;
        private List<AnimSequence> m_desertSeqLeft;
        private List<AnimSequence> m_desertSeqRight;
        private List<AnimSequence> m_mountainsSeqLeft;
        private List<AnimSequence> m_mountainsSeqRight;
        private List<AnimSequence> m_forestSeqLeft;
        private List<AnimSequence> m_forestSeqRight;
        private List<AnimSequence> m_resortSeqLeft;
        private List<AnimSequence> m_resortSeqRight;
        private List<AnimSequence> m_finalSeqLeft;
        private List<AnimSequence> m_finalSeqRight;
        private List<AnimSequence> m_anicentSeqLeft;
        private List<AnimSequence> m_anicentSeqRight;
        private List<AnimSequence> m_nightSeqLeft;
        private List<AnimSequence> m_nightSeqRight;

        /// <summary>
        /// Set by SetLeftRightTheme to one theme's pair of row lists.
        /// </summary>
        private List<AnimSequence> m_leftSeq;
        private List<AnimSequence> m_rightSeq;


        /// <summary>
        /// Builds the template library. The list file is read whole, decoded as ASCII and split
        /// into lines, and each line names an animation that is loaded from anims/&lt;line&gt; and
        /// stored under that line's text. A missing file throws FileNotFoundException before
        /// anything is read. A name that appears twice makes Dictionary.Add throw
        /// ArgumentException.
        /// </summary>
        public FanciesContainer(string fileName)
        {
            var filePath = "ContentWin/" + fileName + ".lst";
            if (File.Exists(filePath) == false)
            {
                throw new FileNotFoundException();
            }

            using (FileStream fsSource = File.OpenRead(filePath))
            {
                //read characters
                byte[] bytes = new byte[fsSource.Length];
                // The file length is cast to int, so the buffer and the count to read start out
                // the same size.
                int numBytesToRead = (int)fsSource.Length;
                int numBytesRead = 0;
                while (numBytesToRead > 0)
                {
                    // Read may return anything from 0 to numBytesToRead.
                    int n = fsSource.Read(bytes, numBytesRead, numBytesToRead);

                    // Break when the end of the file is reached.
                    if (n == 0)
                        break;

                    numBytesRead += n;
                    numBytesToRead -= n;
                }

                // Reset to the full buffer length so the decode below covers the whole buffer.
                numBytesToRead = bytes.Length;

                BinaryAnimLoader loader = new BinaryAnimLoader();

                var stringTable = System.Text.Encoding.ASCII.GetString(bytes, 0,  numBytesToRead);
                // Only CRLF ends a line here, so a file with bare LF endings would come through as
                // a single name.
                var filenames = stringTable.Split(new[] { "\r\n" }, StringSplitOptions.None);

                for (int i = 0; i < filenames.Length; i++)
                {
                    var animFileName = "anims/" + filenames[i];
                    var animObject = loader.LoadAnime(animFileName, "", 0.5f, null, null, null, null, null);

                    // The key is the line exactly as read, so a layout file must use the same
                    // spelling for the lookup in LoadSequence to find it.
                    m_anims.Add(filenames[i], animObject);
                }
            }           
        }

        /// <summary>
        /// Clears the contents of every collection but keeps the list objects. The active default
        /// lists are aliases of theme lists, so clearing either one empties the same list. The
        /// template library is emptied too, so later placements would find no templates.
        /// </summary>
        public void Deinitialize()
        {            
            m_anims.Clear();
            m_animToUpdate.Clear();

            // The field is null if SetFancies was never called or last hit the default case, so it
            // is checked first.
            if (m_animsToUpdateDefault != null)
            {
                m_animsToUpdateDefault.Clear();
            }
            m_animsToUpdateCommon.Clear();
            m_animsToUpdateMeadow.Clear();
            m_animsToUpdateSeaside.Clear();
            m_animsToUpdateDesert.Clear();
            m_animsToUpdateMountains.Clear();
            m_animsToUpdateForest.Clear();
            m_animsToUpdateResort.Clear();
            m_animsToUpdateFinal.Clear();
            m_animsToUpdateAnicent.Clear();
            m_animsToUpdateNight.Clear();

            // A theme's left and right fields are assigned in the same LoadFancies case, so a
            // non-null left field is taken to mean the right one is set too.
            if (m_defaultSeqLeft != null)
            {
                m_defaultSeqLeft.Clear();
                m_defaultSeqRight.Clear();
            }
            if (m_meadowSeqLeft != null)
            {
                m_meadowSeqLeft.Clear();
                m_meadowSeqRight.Clear();
            }
            if (m_seasideSeqLeft != null)
            {
                m_seasideSeqLeft.Clear();
                m_seasideSeqRight.Clear();
            }
            if (m_desertSeqLeft != null)
            {
                m_desertSeqLeft.Clear();
                m_desertSeqRight.Clear();
            }
            if (m_mountainsSeqLeft != null)
            {
                m_mountainsSeqLeft.Clear();
                m_mountainsSeqRight.Clear();
            }
            if (m_forestSeqLeft != null)
            {
                m_forestSeqLeft.Clear();
                m_forestSeqRight.Clear();
            }
            if (m_resortSeqLeft != null)
            {
                m_resortSeqLeft.Clear();
                m_resortSeqRight.Clear();
            }
            if (m_finalSeqLeft != null)
            {
                m_finalSeqLeft.Clear();
                m_finalSeqRight.Clear();
            }
            if (m_anicentSeqLeft != null)
            {
                m_anicentSeqLeft.Clear();
                m_anicentSeqRight.Clear();
            }
            if (m_nightSeqLeft != null)
            {
                m_nightSeqLeft.Clear();
                m_nightSeqRight.Clear();
            }            
        }

        /// <summary>
        /// Selects the loaded theme that OnUpdate and the GetSeq accessors use by aliasing that
        /// theme's lists; nothing is loaded or copied. ESS_LAST_THEME keeps the current selection.
        /// Any other value without a case clears the update list but leaves the previous row lists.
        /// Selecting a theme that was never loaded leaves the row fields null, and then the GetSeq
        /// methods throw.
        /// </summary>
        public void SetFancies(GamePlayState.EnumSegmentScheme themeToLoad)
        {
            switch (themeToLoad)
            {
                case GamePlayState.EnumSegmentScheme.ESS_MEADOW:
                    {                                        
                        m_defaultSeqLeft = m_meadowSeqLeft;
                        m_defaultSeqRight = m_meadowSeqRight;
                        m_animsToUpdateDefault = m_animsToUpdateMeadow;
                        break;
                    }
                case GamePlayState.EnumSegmentScheme.ESS_SEASIDE:
                    {                        
                        m_defaultSeqLeft = m_seasideSeqLeft;
                        m_defaultSeqRight = m_seasideSeqRight;
                        m_animsToUpdateDefault = m_animsToUpdateSeaside;
                        break;
                    }
                case GamePlayState.EnumSegmentScheme.ESS_DESERT:
                    {                        
                        m_defaultSeqLeft = m_desertSeqLeft;
                        m_defaultSeqRight = m_desertSeqRight;
                        m_animsToUpdateDefault = m_animsToUpdateDesert;
                        break;
                    }
                case GamePlayState.EnumSegmentScheme.ESS_MOUNTAINS:
                    {                        
                        m_defaultSeqLeft = m_mountainsSeqLeft;
                        m_defaultSeqRight = m_mountainsSeqRight;
                        m_animsToUpdateDefault = m_animsToUpdateMountains;
                        break;
                    }
                case GamePlayState.EnumSegmentScheme.ESS_FOREST:
                    {                        
                        m_defaultSeqLeft = m_forestSeqLeft;
                        m_defaultSeqRight = m_forestSeqRight;
                        m_animsToUpdateDefault = m_animsToUpdateForest;
                        break;
                    }
                case GamePlayState.EnumSegmentScheme.ESS_RESORT:
                    {                        
                        m_defaultSeqLeft = m_resortSeqLeft;
                        m_defaultSeqRight = m_resortSeqRight;
                        m_animsToUpdateDefault = m_animsToUpdateResort;
                        break;
                    }                
                case GamePlayState.EnumSegmentScheme.ESS_ANCIENT:
                    {                       
                        m_defaultSeqLeft = m_anicentSeqLeft;
                        m_defaultSeqRight = m_anicentSeqRight;
                        m_animsToUpdateDefault = m_animsToUpdateAnicent;
                        break;
                    }
                case GamePlayState.EnumSegmentScheme.ESS_FINAL_RACE:
                    {                     
                        m_defaultSeqLeft = m_finalSeqLeft;
                        m_defaultSeqRight = m_finalSeqRight;
                        m_animsToUpdateDefault = m_animsToUpdateFinal;
                        break;
                    }
                case GamePlayState.EnumSegmentScheme.ESS_NIGHT_CITY:
                    {                      
                        m_defaultSeqLeft = m_nightSeqLeft;
                        m_defaultSeqRight = m_nightSeqRight;
                        m_animsToUpdateDefault = m_animsToUpdateNight;
                        break;
                    }
                //all
                case GamePlayState.EnumSegmentScheme.ESS_LAST_THEME:
                    {
                        break;
                    }
                default:
                    {                                              
                        m_animsToUpdateDefault = null;
                        break;
                    }
            }
        }

        /// <summary>
        /// Builds a theme's left and right rows from the same layout file; only the list of
        /// animated objects from the left call is kept. The shared people and collectible templates
        /// are then appended, and some themes also append tunnel templates by name. Calling this
        /// again for a theme replaces its lists, so a SetFancies selection made earlier still holds
        /// the old ones. Values without a case do nothing.
        /// </summary>
        public void LoadFancies(GamePlayState.EnumSegmentScheme themeToLoad)
        {

            switch (themeToLoad)
            {
                case GamePlayState.EnumSegmentScheme.ESS_MEADOW:
                    {
                        // The left call's out argument is the theme field itself, so the field is
                        // reassigned even if loading throws partway through.
                        m_animsToUpdateMeadow = LoadSequence("levels/meadow/meadow_objects", false, out m_meadowSeqLeft);                        
                        // The right call's returned list is discarded, so the right-side copies
                        // are not in the update list.
                        LoadSequence("levels/meadow/meadow_objects", true, out m_meadowSeqRight);
                        AddPeopleOnStart(m_animsToUpdateMeadow);
                        break;
                    }
                case GamePlayState.EnumSegmentScheme.ESS_SEASIDE:
                    {
                        m_animsToUpdateSeaside = LoadSequence("levels/seaside/seaside_objects", false, out m_seasideSeqLeft);
                        LoadSequence("levels/seaside/seaside_objects", true, out m_seasideSeqRight);
                        AddPeopleOnStart(m_animsToUpdateSeaside);
                        break;
                    }
                case GamePlayState.EnumSegmentScheme.ESS_DESERT:
                    {
                        m_animsToUpdateDesert = LoadSequence("levels/desert/desert_objects", false, out m_desertSeqLeft);
                        LoadSequence("levels/desert/desert_objects", true, out m_desertSeqRight);
                        AddPeopleOnStart(m_animsToUpdateDesert);
                        //ad tunels
                        m_animsToUpdateDesert.Add(GetAnimbject("desert_tunel01"));
                        break;
                    }
                case GamePlayState.EnumSegmentScheme.ESS_MOUNTAINS:
                    {
                        m_animsToUpdateMountains = LoadSequence("levels/mountains/mountains_objects", false, out m_mountainsSeqLeft);
                        LoadSequence("levels/mountains/mountains_objects", true, out m_mountainsSeqRight);
                        AddPeopleOnStart(m_animsToUpdateMountains);
                        break;
                    }
                case GamePlayState.EnumSegmentScheme.ESS_FOREST:
                    {
                        m_animsToUpdateForest = LoadSequence("levels/forest/forest_objects", false, out m_forestSeqLeft);
                        LoadSequence("levels/forest/forest_objects", true, out m_forestSeqRight);
                        AddPeopleOnStart(m_animsToUpdateForest);
                        break;
                    }
                case GamePlayState.EnumSegmentScheme.ESS_RESORT:
                    {
                        m_animsToUpdateResort = LoadSequence("levels/resort/resort_objects", false, out m_resortSeqLeft);
                        LoadSequence("levels/resort/resort_objects", true, out m_resortSeqRight);
                        AddPeopleOnStart(m_animsToUpdateResort);

                        //ad tunels
                        m_animsToUpdateResort.Add(GetAnimbject("resort_tunel01"));
                        m_animsToUpdateResort.Add(GetAnimbject("resort_tunel02"));
                        break;
                    }                
                case GamePlayState.EnumSegmentScheme.ESS_ANCIENT:
                    {
                        m_animsToUpdateAnicent = LoadSequence("levels/anicent/anicent_objects", false, out m_anicentSeqLeft);
                        LoadSequence("levels/anicent/anicent_objects", true, out m_anicentSeqRight);
                        AddPeopleOnStart(m_animsToUpdateAnicent);

                        //ad tunels
                        m_animsToUpdateAnicent.Add(GetAnimbject("anicent_tunel01"));
                        break;
                    }
                case GamePlayState.EnumSegmentScheme.ESS_FINAL_RACE:
                    {
                        m_animsToUpdateFinal = LoadSequence("levels/final_race/final_objects", false, out m_finalSeqLeft);
                        LoadSequence("levels/final_race/final_objects", true, out m_finalSeqRight);
                        AddPeopleOnStart(m_animsToUpdateFinal);
                        break;
                    }
                case GamePlayState.EnumSegmentScheme.ESS_LAST_THEME:
                    {
                        // Loads every theme from meadow up to ESS_LAST_THEME, then night city,
                        // which is presumably ordered after it.
                        for (var theme = GamePlayState.EnumSegmentScheme.ESS_MEADOW; theme < GamePlayState.EnumSegmentScheme.ESS_LAST_THEME; theme++)
                        {
                            LoadFancies(theme);
                        }
                        LoadFancies(GamePlayState.EnumSegmentScheme.ESS_NIGHT_CITY);
                        break;
                    }
                case GamePlayState.EnumSegmentScheme.ESS_NIGHT_CITY:
                    {
                        m_animsToUpdateNight = LoadSequence("levels/night_city/night_city_objects", false, out m_nightSeqLeft);
                        LoadSequence("levels/night_city/night_city_objects", true, out m_nightSeqRight);
                        AddPeopleOnStart(m_animsToUpdateNight);

                        //ad tunels
                        m_animsToUpdateNight.Add(GetAnimbject("night_city_tunel01"));
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Appends ten people templates in a fixed order, each only if it is not already present,
        /// then the collectibles. These are the library's own instances, so every theme list that
        /// includes them holds the same objects.
        /// </summary>
        private void AddPeopleOnStart(List<AnimObject> list)
        {
            //1st line
            var a1 = GetAnimbject("people_01_l1");
            var a2 = GetAnimbject("people_02_l1");

            //2nd line
            var b1 = GetAnimbject("people_01_l2");
            var b2 = GetAnimbject("people_02_l2");

            //animated
            var c1 = GetAnimbject("people_03");
            var c2 = GetAnimbject("people_04");
            var d1 = GetAnimbject("people_05");
            var d2 = GetAnimbject("people_06");

            var e1 = GetAnimbject("people_07");
            var e2 = GetAnimbject("people_08");
            

            //first row
            if (list.Contains(a1) == false)
            {
                list.Add(a1);
            }
            if (list.Contains(a2) == false)
            {
                list.Add(a2);
            }
            if (list.Contains(b1) == false)
            {
                list.Add(b1);
            }
            if (list.Contains(b2) == false)
            {
                list.Add(b2);
            }
            //add second row
            if (list.Contains(c1) == false)
            {
                list.Add(c1);
            }
            if (list.Contains(c2) == false)
            {
                list.Add(c2);
            }
            if (list.Contains(d1) == false)
            {
                list.Add(d1);
            }
            if (list.Contains(d2) == false)
            {
                list.Add(d2);
            }
            if (list.Contains(e1) == false)
            {
                list.Add(e1);
            }
            if (list.Contains(e2) == false)
            {
                list.Add(e2);
            }
            // Called here so that every theme that receives people also receives the collectibles
            // after them.
            AddCollectibles(list);
        }

        /// <summary>
        /// Appends the three glow-arrow templates from the library, skipping any already in the
        /// list.
        /// </summary>
        private void AddCollectibles(List<AnimObject> list)
        {
            //1st line
            var a1 = GetAnimbject("glow_arrows_crate");
            var a2 = GetAnimbject("glow_arrows_floppy");
            var a3 = GetAnimbject("glow_arrows_tape");
            //first row
            if (list.Contains(a1) == false)
            {
                list.Add(a1);
            }
            if (list.Contains(a2) == false)
            {
                list.Add(a2);
            }
            if (list.Contains(a3) == false)
            {
                list.Add(a3);
            }
            
        }

        //fileName designate map
        private List<AnimObject> LoadSequence(string fileName, bool isRight, out List<AnimSequence> outSeq)
        {
            // Parses a layout file into rows, returns the placed objects that have more than one
            // frame for updating each frame, and passes the rows back through outSeq. The path is
            // ContentWin/<fileName> with no extension added, unlike the .lst list file.
            var outAnimsToUpdate = new List<AnimObject>();

            var filePath = "ContentWin/" + fileName;
            // outSeq aliases the caller's theme field, so that field is already null when a
            // missing file makes this method throw.
            outSeq = null;
            if (File.Exists(filePath) == false)
            {
                throw new FileNotFoundException();
            }

            using (FileStream fsSource = File.OpenRead(filePath))
            {
                //read characters
                byte[] bytes = new byte[fsSource.Length];
                int numBytesToRead = (int)fsSource.Length;
                int numBytesRead = 0;
                while (numBytesToRead > 0)
                {
                    // Read may return anything from 0 to numBytesToRead.
                    int n = fsSource.Read(bytes, numBytesRead, numBytesToRead);

                    // Break when the end of the file is reached.
                    if (n == 0)
                        break;

                    numBytesRead += n;
                    numBytesToRead -= n;
                }

                numBytesToRead = bytes.Length;

                // Each call creates its own Random, so the left and right loads of one file choose
                // billboard variants independently.
                var rnd = new Random();
                var stringTable = System.Text.Encoding.ASCII.GetString(bytes, 0, numBytesToRead);
                // Each line becomes one row, so row indexes match line indexes. An empty line,
                // such as one after a trailing newline, still adds a row with no objects.
                var separators = stringTable.Split(new[] { "\n" }, StringSplitOptions.None);
                AnimSequence segment = null;
                //calculate coordinates
                float outValue;
                outSeq = new List<AnimSequence>();
                AnimObject animObject = null;
                AnimObject animObjectCurrent = null;
                for (int i = 0; i < separators.Length; i++)
                {
                    // Each row restarts at 1 on the right or -1 on the left, and every gap and
                    // width then moves the value further from zero on that side.
                    if (isRight)
                    {
                        outValue = 1f;
                    }
                    else
                    {
                        outValue = -1f;
                    }
                    // Splitting on single spaces yields empty tokens where spaces repeat; the
                    // length check below skips them.
                    var objectsInRow = separators[i].Split(new[] { " " }, StringSplitOptions.None);                   
                    segment = new AnimSequence();
                    outSeq.Add(segment);

                    // Counts the objects placed so far in this row, so that only the first one
                    // gets the half-width shift.
                    int counter = 0;
                    for (int j = 0; j < objectsInRow.Length; j++)
                    {
                        if(objectsInRow[j].Length > 0)
                        {
                            // A token that starts with a digit is a gap measured in units of 4.
                            // TryParse leaves 0 on failure, so a token such as "3x" adds no gap.
                            if (objectsInRow[j].ElementAt(0) >= '0' && objectsInRow[j].ElementAt(0) <= '9')
                            {
                                int spaceSegment;
                                int.TryParse(objectsInRow[j], out spaceSegment);
                                if (isRight)
                                {
                                    // Example: a right-side row that begins with "2" goes from 1
                                    // to 9; on the left it goes from -1 to -9.
                                    outValue += spaceSegment * 4f;
                                }
                                else
                                {
                                    outValue -= spaceSegment * 4f;
                                }
                            }
                            else
                            {
                                //generate random anim within range for high and low billboard
                                if (objectsInRow[j].CompareTo("billboard_high") == 0)
                                {
                                    // Next(0, 4) returns 0 to 3, so each of the four cases can be
                                    // chosen.
                                    int rndBillboad = rnd.Next(0, 4);
                                    switch(rndBillboad)
                                    {
                                        case 0:
                                            {
                                                m_anims.TryGetValue("billboard_high_aceman", out animObjectCurrent);
                                                break;
                                            }
                                        case 1:
                                            {
                                                m_anims.TryGetValue("billboard_high_angst78", out animObjectCurrent);
                                                break;
                                            }
                                        case 2:
                                            {
                                                m_anims.TryGetValue("billboard_high_deloan", out animObjectCurrent);
                                                break;
                                            }
                                        case 3:
                                            {
                                                m_anims.TryGetValue("billboard_high_vectorwolf", out animObjectCurrent);
                                                break;
                                            }
                                    }
                                    // Each placement is a new AnimObject constructed from the
                                    // chosen template.
                                    animObject = new AnimObject(animObjectCurrent);
                                }
                                else if (objectsInRow[j].CompareTo("billboard_low") == 0)
                                {
                                    int rndBillboad = rnd.Next(0, 4);
                                    switch (rndBillboad)
                                    {
                                        case 0:
                                            {
                                                m_anims.TryGetValue("billboard_low_aceman", out animObjectCurrent);
                                                break;
                                            }
                                        case 1:
                                            {
                                                m_anims.TryGetValue("billboard_low_angst78", out animObjectCurrent);
                                                break;
                                            }
                                        case 2:
                                            {
                                                m_anims.TryGetValue("billboard_low_deloan", out animObjectCurrent);
                                                break;
                                            }
                                        case 3:
                                            {
                                                m_anims.TryGetValue("billboard_low_vectorwolf", out animObjectCurrent);
                                                break;
                                            }
                                    }
                                    animObject = new AnimObject(animObjectCurrent);
                                }
                                else
                                {
                                    // TryGetValue leaves animObjectCurrent null when the name is
                                    // not in the library.
                                    m_anims.TryGetValue(objectsInRow[j], out animObjectCurrent);
                                    animObject = new AnimObject(animObjectCurrent);
                                }

                                //calculate position for the first element
                                if (counter == 0)
                                {
                                    if (isRight)
                                    {
                                        outValue += (int)(animObject.GetCollisionRects()[0].Width * animObject.GetAnimScale() / 2);
                                    }
                                    else
                                    {
                                        outValue -= (int)(animObject.GetCollisionRects()[0].Width * animObject.GetAnimScale() / 2);
                                    }
                                }
                                counter++;

                                // Single-frame objects need no updates each frame, so only objects
                                // with more than one frame are returned; the Contains check keeps
                                // an object from being listed twice.
                                if (animObject.GetNumberOfFrames() > 1)
                                {
                                    if (outAnimsToUpdate.Contains(animObject) == false)
                                    {
                                        outAnimsToUpdate.Add(animObject);
                                    }
                                }
                                // Only X carries the sideways offset; Y and Z are 0 for every
                                // placement.
                                animObject.SetPosition(outValue, 0f, 0f);                                
                                segment.m_animObjects.Add(animObject);

                                //calculate how much is was increase last time
                                if (isRight)
                                {
                                    // The value advances by the full scaled width, truncated to an
                                    // integer, so the next object starts after this one. For
                                    // example, width 15 at scale 0.5 adds 7.
                                    outValue += (int)(animObject.GetCollisionRects()[0].Width * animObject.GetAnimScale());
                                }
                                else
                                {
                                    outValue -= (int)(animObject.GetCollisionRects()[0].Width * animObject.GetAnimScale());
                                }
                            }
                        }
                    }
                }
            }
            return outAnimsToUpdate;
        }
        
        /// <summary>
        /// Advances every object in the active update list. The theme argument is not read, so
        /// SetFancies alone decides what is updated, and nothing happens while no list is selected.
        /// </summary>
        public void OnUpdate(float dt, GamePlayState.EnumSegmentScheme currentTheme)
        {
            if(m_animsToUpdateDefault != null)
            {
                foreach (var elem in m_animsToUpdateDefault)
                {
                    elem.OnUpdate(dt);
                }
            }
        }

        /// <summary>
        /// Returns the library's own instance, not a new one, or null for an unknown name.
        /// </summary>
        public AnimObject GetAnimbject(string name)
        {
            AnimObject fancy;
            if(m_anims.TryGetValue(name, out fancy) == true)
            {
                return fancy;
            }
            return null;
        }

        /// <summary>
        /// rowId is a line index in the layout file. ElementAt throws when the index is outside the
        /// rows or when no theme's rows are selected.
        /// </summary>
        public AnimSequence GetSeqLeft(int rowId)
        {
            return m_defaultSeqLeft.ElementAt(rowId);
        }

        public AnimSequence GetSeqRight(int rowId)
        {
            return m_defaultSeqRight.ElementAt(rowId);
        }

        /// <summary>
        /// The left and right counts are equal when both sides came from the same layout file, as
        /// LoadFancies builds them.
        /// </summary>
        public int GetSeqLeftLength()
        {
            return m_defaultSeqLeft.Count;
        }

        public int GetSeqRightLength()
        {
            return m_defaultSeqRight.Count;
        }

        /// <summary>
        /// Covers seven themes; final race, night city and any other value leave both fields
        /// unchanged. It copies the per-theme fields, so a theme that has not been loaded gives
        /// nulls.
        /// </summary>
        public void SetLeftRightTheme(GamePlayState.EnumSegmentScheme currentTheme)
        {
            switch (currentTheme)
            {
                case GamePlayState.EnumSegmentScheme.ESS_MEADOW:
                    {
                        m_leftSeq = m_meadowSeqLeft;
                        m_rightSeq = m_meadowSeqRight;
                        break;
                    }
                case GamePlayState.EnumSegmentScheme.ESS_SEASIDE:
                    {
                        m_leftSeq = m_seasideSeqLeft;
                        m_rightSeq = m_seasideSeqRight;
                        break;
                    }
                case GamePlayState.EnumSegmentScheme.ESS_DESERT:
                    {
                        m_leftSeq = m_desertSeqLeft;
                        m_rightSeq = m_desertSeqRight;
                        break;
                    }
                case GamePlayState.EnumSegmentScheme.ESS_MOUNTAINS:
                    {
                        m_leftSeq = m_mountainsSeqLeft;
                        m_rightSeq = m_mountainsSeqRight;
                        break;
                    }
                case GamePlayState.EnumSegmentScheme.ESS_FOREST:
                    {
                        m_leftSeq = m_forestSeqLeft;
                        m_rightSeq = m_forestSeqRight;
                        break;
                    }
                case GamePlayState.EnumSegmentScheme.ESS_RESORT:
                    {
                        m_leftSeq = m_resortSeqLeft;
                        m_rightSeq = m_resortSeqRight;
                        break;
                    }
                case GamePlayState.EnumSegmentScheme.ESS_ANCIENT:
                    {
                        m_leftSeq = m_anicentSeqLeft;
                        m_rightSeq = m_anicentSeqRight;
                        break;
                    }                
            }
        }
    }
}
