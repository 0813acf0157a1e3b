/*
 * Reads a binary UI description from "ContentWin/" plus the given name, checks that it starts with
 * the ASCII bytes 'i','n','k', then decodes a stream of one-byte commands into named InkLayer
 * trees kept in m_layers. Each Layer command opens a new top-level layer, and later Image commands
 * add either plain InkImage elements or typed InkObject subclasses to it, chosen from an attribute
 * block. After loading, the class forwards lifecycle, update, render-test, touch, key and alpha
 * calls to every layer. CreateNavigationManager walks the first layer recursively and registers
 * its navigable controls with absolute offsets. Key events reach the manager before the layers,
 * while enter and leave calls reach the layers first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;

using System.Xml.XPath;
using static GameEngine.Racer.Components.ComponentsLoader;
using Microsoft.Xna.Framework.Input;
using GameEngine.Engine.input;
using GameEngine.Racer.Navigation;
using GameEngine.Racer.Components.Specialized;
using GameEngine.Engine.math;

namespace GameEngine.Racer.Components
{
	/// <summary>
	/// Owns the layers decoded from one file and acts as the touch and key handler for them as a
	/// whole, with an optional navigation manager built later on demand.
	/// </summary>
	class SVGParser : ITouchHandler, IKeyHandler
	{
		/// <summary>
		/// Name and layer pairs in the order their Layer commands appear in the file; touch
		/// dispatch walks this list backwards, so layers that come later get events first.
		/// </summary>
		public List<KeyValuePair<string, InkLayer>> m_layers;
		/// <summary>
		/// Set by the Size command as a little-endian 16-bit value, and copied onto the last
		/// top-level layer once the whole file is decoded; stays 0 if the file has no Size command.
		/// </summary>
		public int m_width;
		public int m_height;
		/// <summary>
		/// Comes only from the constructor argument and is exposed read-only through ScreenId.
		/// </summary>
		ScreenEnum m_screenId;
		/// <summary>
		/// Null until CreateNavigationManager runs and again after RemoveNavigationManager, so
		/// every forwarding method checks it before use.
		/// </summary>
		NavigationManager m_navManager;

		/// <summary>
		/// A missing file leaves the object with no layers and zero size, and so does a wrong magic
		/// header; neither case throws.
		/// </summary>
		public SVGParser(String fileName, ScreenEnum screenId = ScreenEnum.SE_UNKNOWN)
		{
			m_screenId = screenId;
			m_layers = new List<KeyValuePair<string, InkLayer>>();

			String filePath = "ContentWin/" + fileName;
			if (!File.Exists(filePath))
				return;

			using (FileStream fs = File.OpenRead(filePath))
			{
				byte[] data = new byte[fs.Length];
				int size = (int)fs.Length;
				int offset = 0;
				int i = 0;

				// FileStream.Read may return fewer bytes than asked for, so this loop keeps
				// reading at the advancing offset until the buffer is full or a read returns 0.
				while (size > 0)
				{
					int read = fs.Read(data, offset, size);
					if (read == 0)
						break;
					
					offset += read;
					size -= read;
				}

				// From here on size means the whole buffer length, which bounds the command loop
				// below.
				size = data.Length;

				if (data[0] != (byte)('i') ||
				   data[1] != (byte)('n') ||
				   data[2] != (byte)('k'))
					return;

				// mainLayer is the top-level layer that new elements go into, and each Layer
				// command replaces it. currentLayer is the group opened by command 4, and
				// layerDepth counts how many more images may still enter that group.
				InkLayer mainLayer = null;
				InkLayer currentLayer = null;
				int layerDepth = 0;

				// Skips the three magic bytes. Each case below leaves i on the last byte it
				// consumed, so the loop's own i++ lands on the next command byte.
				i += 3;
				for (; i < size; i++)
				{
					switch (data[i])
					{
						// Svg command: a length byte and that many ASCII bytes, which are decoded
						// but not kept. A zero length only skips the length byte.
						case 0: // Svg
						{
							i++;
							byte size1 = data[i];

							if (size1 <= 0)
								continue;

							i++;
							string svgFile = System.Text.Encoding.ASCII.GetString(data, i, size1);

							i += size1-1;
						}break;

						// Size command: width and height, each as a low byte followed by a high
						// byte. For example, the bytes 0x20 0x03 give 0x0320 = 800.
						case 1: // Size
						{
							i++;
							m_width = data[i];
							i++;
							m_width |= Convert.ToUInt16((data[i] << 8));
							i++;
							m_height = data[i];
							i++;
							m_height |= Convert.ToUInt16((data[i] << 8));
						} break;

						// Layer command: a new parentless layer is added to m_layers, and every
						// element that follows goes under it until the next Layer command. A layer
						// replaced this way stays in m_layers.
						case 2: // Layer
						{
							// Add Layer
							i++;
							mainLayer = new InkLayer(null);
							byte size2 = data[i];
							i++;
							string layerName = System.Text.Encoding.ASCII.GetString(data, i, size2);
							i += size2-1; //Move to position before next command

							m_layers.Add(new KeyValuePair<string, InkLayer>(layerName, mainLayer));
						} break;

						// Image record: signed 16-bit x and y, unsigned 16-bit width and height
						// (all low byte first), then flipX, flipY and opacity bytes, a
						// length-prefixed image file name, a length-prefixed element name, and a
						// length byte for the attribute block.
						case 3: // Image
						{
							i++;
							// The high byte is shifted and cast to Int16 before the OR, so
							// negative positions come out right. For example, 0xFF then 0xFF gives
							// 255 | -256 = -1.
							Int16 x = (Int16)data[i];
							i++;
							x |= (Int16)((Int16)data[i] << 8);
							i++;

							Int16 y = (Int16)data[i];
							i++;
							y |= (Int16)((Int16)data[i] << 8);
							i++;

							UInt16 originalWidth = data[i];
							i++;
							originalWidth |= (UInt16)(data[i] << 8);
							i++;

							UInt16 originalHeight = data[i];
							i++;
							originalHeight |= (UInt16)(data[i] << 8);
							i++;

							byte flipX = data[i];
							i++;
							byte flipY = data[i];
							i++;
							byte opacity = data[i];
							i++;

							byte size3 = data[i];
							i++;

							string imageFile = System.Text.Encoding.ASCII.GetString(data, i, size3);
							i += size3-1;

							// The plain image is built before the attributes are known. It is only
							// used when the element turns out to be a plain image or a background
							// item; for other types it is dropped.
							InkImage img = new InkImage(mainLayer, imageFile, x, y, originalHeight, originalWidth, flipX, flipY, opacity);

							// Name
							i++;
							size3 = data[i];
							i++;
							string name = System.Text.Encoding.ASCII.GetString(data, i, size3);
							i += size3-1;

							i++;
							// A zero-length attribute block marks a plain image, and the break
							// leaves the Image case at once.
							byte groupsSize = data[i];
							if (groupsSize == 0)
							{
								// While a group opened by command 4 still has room, the image goes
								// into that group and uses up one slot. For example, with depth 2
								// the next two such images go into the group and a third goes into
								// mainLayer.
								if (layerDepth > 0)
								{
									layerDepth--;
									currentLayer.m_elements.Add(new KeyValuePair<string, InkObject>(name, img));
								}
								else
								{
									mainLayer.m_elements.Add(new KeyValuePair<string, InkObject>(name, img));
								}
								break;
							}

							// The descriptor collects the parsed attributes, with its rectangle
							// taken from the image header's position and size.
							InkDecriptor desc = new InkDecriptor();
							desc.m_rect = new Rect(x, y, originalWidth, originalHeight);

							// attributesStartIndex marks the first attribute byte. The loop runs until
							// groupsSize bytes have been consumed. Each attribute is a type byte,
							// a length byte and that many ASCII bytes. For example, one attribute
							// with a 3-character value takes 5 bytes, so groupsSize is 5.
							int attributesStartIndex = i + 1;
							// Since i starts one byte before attributesStartIndex, the loop ends
							// with i on the last attribute byte. In the 5-byte example, i reaches
							// start + 4 and 4 is not less than 5 - 1.
							while (i - attributesStartIndex < groupsSize - 1)
							{
								i++;
								// The type byte is cast straight to the enum; a value that matches
								// no case below is read and then ignored.
								EInkDataType type = (EInkDataType)data[i];
								i++;
								byte valueSize = data[i];
								i++;
								string val = System.Text.Encoding.ASCII.GetString(data, i, valueSize);
								i += valueSize - 1;

								switch (type)
								{
									case EInkDataType.EIDT_FNTCOLOR:
										desc.ParseFntColor(val);
										break;
									case EInkDataType.EIDT_FONT:
										desc.ParseFont(val);
										break;
									case EInkDataType.EIDT_TYPE:
										desc.ParseType(val);
										break;
									case EInkDataType.EIDT_BTNCOLOR:
										desc.ParseBtnColor(val);
										break;
									case EInkDataType.EIDT_LEFT:
										desc.ParseLeft(val);
										break;
									case EInkDataType.EIDT_RIGHT:
										desc.ParseRight(val);
										break;
									case EInkDataType.EIDT_BORDER:
										desc.ParseBorder(val);
										break;
									case EInkDataType.EIDT_LABEL:
										desc.ParseLabel(val);
										break;
									case EInkDataType.EIDT_ALTERNATIVE_LABEL:
										desc.ParseAlternativeLabel(val);
										break;
									case EInkDataType.EIDT_DEFAULT_SELECTED:
										desc.ParseDefaultSelected(val);
										break;
									case EInkDataType.EIDT_SLIDER_CHANGE_TYPE:
										desc.ParseSliderChangeType(val);
										break;
									case EInkDataType.EIDT_FNTCOLOR_BG:
										desc.ParseFntBgColor(val);
										break;
									case EInkDataType.EIDT_FNTCOLOR_DISABLED:
										desc.ParseFntDisabledColor(val);
										break;
									case EInkDataType.EIDT_FNTCOLOR_ENABLED:
										desc.ParseFntEnabledColor(val);
										break;
									case EInkDataType.EIDT_BLENDING:
										desc.ParseAdditive(val);
										break;
									case EInkDataType.EIDT_MAX:
										desc.ParseMax(val);
										break;
									case EInkDataType.EIDT_MIN:
										desc.ParseMin(val);
										break;
									case EInkDataType.EIDT_STEP:
										desc.ParseStep(val);
										break;
									case EInkDataType.EIDT_POSITION:
										desc.ParsePosition(val);
										break;
									case EInkDataType.EIDT_ONEVENT:
										// This attribute is stored as raw text, without going
										// through a Parse method.
										desc.m_oneEvent = val;
										break;
									case EInkDataType.EIDT_ALIGN:
										desc.ParseAlign(val);
										break;
									case EInkDataType.EIDT_NAVIGABLE:
										desc.ParseNavigable(val);
										break;
									case EInkDataType.EIDT_PRESS_ACTION:
										desc.ParsePressAction(val);
										break;
									case EInkDataType.EIDT_PRESS_ACTION_EMPTY:
										desc.ParsePressActionEmpty(val);
										break;
									case EInkDataType.EIDT_EVENT_SVG:
										desc.ParsePressActionSVG(val);
										break;
									case EInkDataType.EIDT_EVENT_EMPTY_SVG:
										desc.ParsePressActionEmptySVG(val);
										break;
									case EInkDataType.EIDT_FOR:
										desc.ParseEventTarget(val);
										break;
									case EInkDataType.EIDT_SLIDER_FOR:
										desc.ParseSliderEventTarget(val);
										break;
									case EInkDataType.EIDT_IF_EMPTY:
										desc.ParseVisibleIfEventTargetEmpty(val);
										break;
									case EInkDataType.EIDT_CONSOLE_BUTTON:
										desc.ParseConsoleButton(val);
										break;
									case EInkDataType.EIDT_TOUCH_AREA_WIDTH:
										desc.ParseTouchAreaWidth(val);
										break;
									case EInkDataType.EIDT_TOUCH_AREA_HEIGHT:
										desc.ParseTouchAreaHeight(val);
										break;
									case EInkDataType.EIDT_DEFAULT_VALUE:
										desc.ParseDefaultValue(val);
										break;
									case EInkDataType.EIDT_OPTION_FOR:
										desc.ParseOptionTarget(val);
										break;
									case EInkDataType.EIDT_SUBTARGET:
										desc.ParseSubtarget(val);
										break;
									case EInkDataType.EIDT_ATTACHMENT:
										desc.ParseAttachmentPoint(val);
										break;
									case EInkDataType.EDIT_GROUPS:
										desc.ParseGroups(val);
										break;
									case EInkDataType.EDIT_X_TEXT_OFFSET:
										desc.ParseXTextOffset(val);
										break;
									case EInkDataType.EDIT_LINE_SPACING:
										desc.ParseLineSpacing(val);
										break;
									case EInkDataType.EDIT_FNTCOLOR_SPECIAL:
										desc.ParseFntSpecialColor(val);
										break;
									case EInkDataType.EDIT_BG_MOTION:
										desc.ParseBgMotion(val);
										break;
									case EInkDataType.EDIT_AUTOSCROLL:
										desc.ParseAutoscroll(val);
										break;
									case EInkDataType.EIDT_TEXT_FORCE_UPPERCASE:
										desc.ParseTextUppercase(val);
										break;
									case EInkDataType.EIDT_TEXT_MAX_LENGTH:
										desc.ParseTextMaxLength(val);
										break;
									case EInkDataType.EIDT_FORCE_NAV_POS:
										desc.ParseForceNavPos(val);
										break;
									case EInkDataType.EIDT_CAR_DIRECTION:
										desc.ParseCarDirection(val);
										break;
									case EInkDataType.EIDT_CAR_FULL_COLOR:
										desc.ParseCarFullColor(val);
										break;
									case EInkDataType.EIDT_FORCE_NAV_CHANGE_UP:
										desc.ParseForceNavChangeUp(val);
										break;
									case EInkDataType.EIDT_FORCE_NAV_CHANGE_DOWN:
										desc.ParseForceNavChangeDown(val);
										break;
									case EInkDataType.EIDT_FORCE_NAV_CHANGE_LEFT:
										desc.ParseForceNavChangeLeft(val);
										break;
									case EInkDataType.EIDT_FORCE_NAV_CHANGE_RIGHT:
										desc.ParseForceNavChangeRight(val);
										break;
									case EInkDataType.EIDT_START_EDITING_TEXT_ON_ENTER:
										desc.ParseStartEditingTextOnEnter(val);
										break;
									case EInkDataType.EIDT_TEXT_ALPHA_WAVE_PERIOD:
										desc.ParseTextAlphaWavePeriod(val);
										break;
								}
							}

							// The type attribute chooses the concrete class to build. Every typed
							// object below is added to mainLayer, not to an open group, and does
							// not use up a group slot.
							InkObject newObject = null;
							switch (desc.m_type)
							{
								case EInkType.EIK_TEXT:
								case EInkType.EIK_TEXT_EDITABLE:
								case EInkType.EIK_TEXT_UPDATABLE:
								case EInkType.EIK_TEXT_MOVEABLE:
									newObject = new InkText(mainLayer, desc);
									break;
								case EInkType.EIK_BUTTON:
									newObject = new InkImageButton(mainLayer, imageFile, desc);
									break;
								case EInkType.EIK_BUTTON_PLACE:
									newObject = new InkButton(mainLayer, desc);
									break;
								case EInkType.EIK_SVG_PLACE:
									newObject = new InkLayer(mainLayer, desc);
									break;
								case EInkType.EIK_TAB_PLACE:
									newObject = new InkTab(mainLayer, desc);
									break;
								case EInkType.EIK_NAVI_INFO:
									newObject = new InkNaviInfo(mainLayer, desc);
									break;
								case EInkType.EIK_NAVI_INFO_BUTTON:
									newObject = new InkNaviInfoButton(mainLayer, desc);
									break;
								case EInkType.EIK_IMAGE_PLACE:
								case EInkType.EIK_IMAGE_UPDATABLE_PLACE:
									newObject = new InkImage(mainLayer, desc);
									break;
								case EInkType.EIK_IMAGE_REPLACEABLE:
									newObject = new InkObject(mainLayer, desc);
									break;
								case EInkType.EIK_STAR:
									newObject = new InkStar(mainLayer, desc, false);
									break;
								case EInkType.EIK_MAP:
									newObject = new InkMap(mainLayer, desc);
									break;
								case EInkType.EIK_TIMEATTACK_MAP:
									newObject = new InkTimeAttackMap(mainLayer, desc);
									break;
								case EInkType.EIK_TIMEATTACK_MAP_SCROLL:
									newObject = new InkTimeAttackMapScroll(mainLayer, desc);
									break;
								case EInkType.EIK_STEP_PROGRESS:
								case EInkType.EIK_STEP_BIG_PROGRESS:
									newObject = new InkStepProgress(mainLayer, desc);
									break;
								case EInkType.EIK_LINEAR_PROGRESS_BG:
								case EInkType.EIK_RED_LINEAR_PROGRESS_BG:
									newObject = new InkLinearProgressWithBg(mainLayer, desc);
									break;
								case EInkType.EIK_LINEAR_PROGRESS:
								case EInkType.EIK_RED_LINEAR_PROGRESS:
								case EInkType.EIK_LEFT_GREEN_LINEAR_PROGRESS:
								case EInkType.EIK_RIGHT_GREEN_LINEAR_PROGRESS:
									newObject = new InkLinearProgress(mainLayer, desc);
									break;
								case EInkType.EIK_GEARBOX:
									newObject = new InkGearbox(mainLayer, desc);
									break;
								case EInkType.EIK_EV_LIGHTING:
									newObject = new InkEVLighting(mainLayer, desc);
									break;
								case EInkType.EIK_NITROBOX:
									newObject = new InkNitroBox(mainLayer, desc);
									break;
								case EInkType.EIK_TACHOBOX:
									newObject = new InkTachometerBox(mainLayer, desc);
									break;
								case EInkType.EIK_POLICEBOX:
									newObject = new InkPoliceBox(mainLayer, desc);
									break;
								case EInkType.EIK_BLINK:
									newObject = new InkBlink(mainLayer, desc);
									break;
								case EInkType.EIK_UNKNOWN:
									newObject = new InkObject(mainLayer, desc);
									break;
								// A plain image reuses the InkImage built from the header and
								// follows the same group rule as attribute-less images. newObject
								// stays null here, so the common add below is skipped.
								case EInkType.EIK_IMAGE:
									img.Parent = mainLayer;
									if (layerDepth > 0)
									{
										layerDepth--;
										currentLayer.m_elements.Add(new KeyValuePair<string, InkObject>(name, img));
									}
									else
									{
										mainLayer.m_elements.Add(new KeyValuePair<string, InkObject>(name, img));
									}
									break;
								case EInkType.EIK_SLIDER_BUTTON:
									newObject = new InkSliderButton(mainLayer, desc);
									break;
								case EInkType.EIK_SLIDER:
								case EInkType.EIK_SLIDER_HIDDEN:
								case EInkType.EIK_SLIDER_ONOFF:
									newObject = new InkSlider(mainLayer, desc);
									break;
								case EInkType.EIK_OPTION:
									newObject = new InkOption(mainLayer, desc);
									break;
								case EInkType.EIK_OPTION_BUTTON:
									newObject = new InkOptionGroup(mainLayer, desc);
									break;
								case EInkType.EIK_MUSIC_SELECTOR:
									newObject = new InkMusicSelector(mainLayer, desc);
									break;
								case EInkType.EIK_MUSIC_SELECTION_HAND:
									newObject = new InkMusicSelectionHand(mainLayer, desc);
									break;
								case EInkType.EIK_MUSIC_ALBUM:
									newObject = new InkMusicAlbum(mainLayer, desc);
									break;
								case EInkType.EIK_STANDINGS:
									newObject = new InkStandings(mainLayer, desc);
									break;
								case EInkType.EIK_STANDING:
									newObject = new InkStanding(mainLayer, desc);
									break;
								case EInkType.EIK_HIGHSCORES:
									newObject = new InkHighscores(mainLayer, desc);
									break;
								case EInkType.EIK_HIGHSCORE:
									newObject = new InkHighscore(mainLayer, desc);
									break;
								case EInkType.EIK_HIGHSCORES_BIG:
									newObject = new InkHighscoresBig(mainLayer, desc);
									break;
								case EInkType.EIK_HIGHSCORE_BIG:
									newObject = new InkHighscoreBig(mainLayer, desc);
									break;
								case EInkType.EIK_TIMES_BIG:
									newObject = new InkTimesBig(mainLayer, desc);
									break;
								case EInkType.EIK_TIME_BIG:
									newObject = new InkTimeBig(mainLayer, desc);
									break;
								case EInkType.EIK_ABOUT:
									newObject = new InkAbout(mainLayer, desc);
									break;
								case EInkType.EIK_CAR:
									newObject = new InkCar(mainLayer, desc);
									break;
								case EInkType.EIK_VERTICAL_SCROLLBAR:
									newObject = new InkVerticalScrollbar(mainLayer, desc);
									break;
								case EInkType.EIK_HORIZONTAL_SCROLLBAR:
									newObject = new InkHorizontalScrollbar(mainLayer, desc);
									break;
								case EInkType.EIK_MOCKING_GAME_FRAME:
									newObject = new InkMockingGameFrame(mainLayer, desc);
									break;
								case EInkType.EIK_HUD_MISSION:
									newObject = new InkHudMission(mainLayer, desc);
									break;
								case EInkType.EIK_PODIUM:
									newObject = new InkPodium(mainLayer, desc);
									break;
								case EInkType.EIK_NEAR_PODIUM:
									newObject = new InkNearPodium(mainLayer, desc);
									break;
								case EInkType.EIK_PREVIEW:
									newObject = new InkPreview(mainLayer, desc);
									break;
								case EInkType.EIK_LEVEL_EDITOR_COMPONENTS:
									newObject = new InkLevelEditorComponents(mainLayer, desc);
									break;
								case EInkType.EIK_LEVEL_EDITOR_MENU:
									newObject = new InkLevelEditorMenu(mainLayer, desc);
									break;
								case EInkType.EIK_BG_ITEM:
									// Background items are the other case that takes the
									// header-built image, along with the descriptor.
									newObject = new InkBgItem(mainLayer, desc, img);
									break;
								case EInkType.EIK_RACE_BG:
									newObject = new InkRaceBackground(mainLayer, desc);
									break;
								case EInkType.EIK_CHAT_BUBBLE:
									newObject = new InkChatBubble(mainLayer, desc);
									break;
								case EInkType.EIK_CHAT_CONTENT:
									newObject = new InkChatContent(mainLayer, desc);
									break;
								case EInkType.EIK_APOSTROPHE:
									newObject = new InkApostrophe(mainLayer, desc, false);
									break;
								case EInkType.EIK_APOSTROPHE_FINAL:
									newObject = new InkApostrophe(mainLayer, desc, true);
									break;
								case EInkType.EIK_LOADING_WHEEL:
									newObject = new InkLoadingWheel(mainLayer, desc);
									break;
								case EInkType.EIK_VIRTUAL_KEY:
									newObject = new InkVirtualKey(mainLayer, desc);
									break;
								// Any other type aborts construction with an exception. The using
								// block still disposes the file stream, and the layers added so
								// far stay reachable only through the half-built object.
								default:
									throw new System.Exception(desc.m_txtType + " not implemented");
							}

							// Null only for the plain-image case, which has already added its
							// element to a layer.
							if (newObject != null)
							{
								newObject.Parent = mainLayer;
								mainLayer.m_elements.Add(new KeyValuePair<string, InkObject>(name, newObject));
							}
						} break;

						// Begin-descriptor command: a depth byte, then a length-prefixed name. A
						// new parentless group layer is added to mainLayer under that name right
						// away, so a Layer command must come before it. The depth decides how many
						// following plain images go into the group.
						case 4: // Begin Decriptor
						{
							currentLayer = new InkLayer(null);
							i++;
							// A later command 4 overwrites this count and starts a new group, even
							// if slots remain in the current one.
							layerDepth = data[i];
							i++;
							byte size4 = data[i];
							i++;

							string name = System.Text.Encoding.ASCII.GetString(data, i, size4);
							i += size4-1;

							mainLayer.m_elements.Add(new KeyValuePair<string, InkObject>(name, currentLayer));
						} break;

						// Begin-object-base command: twelve fixed bytes (workspace x and y, scale,
						// RGB colour, orientation) and a length-prefixed name. All of them are
						// read only to step past them, and nothing is built.
						case 5: // Begin object base
						{
							i++;
							byte workSpaceX = data[i];
							i++;
							byte workSpaceXHigh = data[i];
							i++;
							byte workSpaceY = data[i];
							i++;
							byte workSpaceYHigh = data[i];
							i++;

							byte scale = data[i];
							i++;
							byte scaleHigh = data[i];
							i++;
							byte colorR = data[i];
							i++;
							byte colorG = data[i];
							i++;
							byte colorB = data[i];
							i++;
							byte object_orientation = data[i];
							i++;
							byte object_orientationHigh = data[i];
							i++;

							byte size4 = data[i];
							i++;

							string baseName = System.Text.Encoding.ASCII.GetString(data, i, size4); //Base object name, maybe useful for development
							i += size4 - 1;
						}
						break;

						// End-object command: the same layout as command 5, also read and
						// discarded.
						case 6: // End object
						{
							i++;
							byte workSpaceX = data[i];
							i++;
							byte workSpaceXHigh = data[i];
							i++;
							byte workSpaceY = data[i];
							i++;
							byte workSpaceYHigh = data[i];
							i++;

							byte scale = data[i];
							i++;
							byte scaleHigh = data[i];
							i++;
							byte colorR = data[i];
							i++;
							byte colorG = data[i];
							i++;
							byte colorB = data[i];
							i++;
							byte object_orientation = data[i];
							i++;
							byte object_orientationHigh = data[i];
							i++;

							byte name_size = data[i];
							i++;

							string baseName = System.Text.Encoding.ASCII.GetString(data, i, name_size); //Base object name, maybe useful for development
							i += name_size - 1;
						}
						break;
					}
				}
				// Only the last top-level layer gets the file's width and height; earlier layers
				// in m_layers keep whatever size they had.
				if (mainLayer != null)
				{
					mainLayer.Width = m_width;
					mainLayer.Height = m_height;
				}
			}
		}

		/// <summary>
		/// Only the first layer is attached; with no layers the call does nothing.
		/// </summary>
		public void AttachToButton(EInkAttachmentDirection attachment, Vector2 attachmentPoint)
		{
			if (m_layers.Count > 0)
				m_layers[0].Value.AttachToButton(attachment, attachmentPoint);
		}

		public void OnRenderTest(float x, float y)
		{
			foreach (var m in m_layers)
			{
				m.Value.OnRenderTest(x, y);
			}
		}

		/// <summary>
		/// Layers enter first and the navigation manager after them, so the manager's enter step
		/// sees layers that have already entered.
		/// </summary>
		public void OnEnter()
		{
			foreach (var m in m_layers)
			{
				m.Value.OnEnter();
			}

			if (m_navManager != null)
				m_navManager.OnEnter();
		}

		public void OnLateEnter()
		{
			foreach (var m in m_layers)
			{
				m.Value.OnLateEnter();
			}

			if (m_navManager != null)
				m_navManager.OnLateEnter();
		}

		/// <summary>
		/// Updates reach only the layers; the navigation manager has no update step here.
		/// </summary>
		public void OnUpdate(float dt)
		{
			foreach (var m in m_layers)
			{
				m.Value.OnUpdate(dt);
			}
		}

		public void OnEarlyLeave()
		{
			foreach (var m in m_layers)
			{
				m.Value.OnEarlyLeave();
			}

			if (m_navManager != null)
				m_navManager.OnEarlyLeave();
		}

		public void OnLeave()
		{
			foreach (var m in m_layers)
			{
				m.Value.OnLeave();
			}

			if (m_navManager != null)
				m_navManager.OnLeave();
		}

		/// <summary>
		/// Returns true as soon as one layer reports it handled the touch, so layers earlier in the
		/// list do not see that event.
		/// </summary>
		public bool OnTouch(TouchEvent touchEvent)
		{
			//Reversed iteration to process first in-bounding child element at level. Assumed zIndex = order of elements;
			for (int i = m_layers.Count - 1; i >= 0; i--)
			{
				if (m_layers[i].Value.OnTouch(touchEvent))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Same first-handler-wins rule as OnTouch, applied to move events.
		/// </summary>
		public bool OnMove(TouchEvent touchEvent)
		{
			//Reversed iteration to process first in-bounding child element at level. Assumed zIndex = order of elements;
			for (int i = m_layers.Count - 1; i >= 0; i--)
			{
				if (m_layers[i].Value.OnMove(touchEvent))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Same first-handler-wins rule as OnTouch, applied to release events.
		/// </summary>
		public bool OnRelease(TouchEvent touchEvent)
		{
			//Reversed iteration to process first in-bounding child element at level. Assumed zIndex = order of elements;
			for (int i = m_layers.Count - 1; i >= 0; i--)
			{
				if (m_layers[i].Value.OnRelease(touchEvent))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Unlike touch, key events are not stopped: the navigation manager sees the key first,
		/// then every layer gets it whether or not another one reacted.
		/// </summary>
		public void OnKeyPressed(Keys key)
		{
			if (m_navManager != null)
				m_navManager.OnKeyPressed(key);

			foreach (KeyValuePair<string, InkLayer> layer in m_layers)
			{
				layer.Value.OnKeyPressed(key);
			}
		}

		public void OnKeyHold(Keys key)
		{
			if (m_navManager != null)
				m_navManager.OnKeyHold(key);

			foreach (KeyValuePair<string, InkLayer> layer in m_layers)
			{
				layer.Value.OnKeyHold(key);
			}
		}

		public void OnKeyReleased(Keys key)
		{
			if (m_navManager != null)
				m_navManager.OnKeyReleased(key);

			foreach (KeyValuePair<string, InkLayer> layer in m_layers)
			{
				layer.Value.OnKeyReleased(key);
			}
		}

		/// <summary>
		/// Sets the same alpha on every layer; each layer handles its own children.
		/// </summary>
		public void SetAlpha(float alpha)
		{
			foreach (var m in m_layers)
			{
				m.Value.SetAlpha(alpha);
			}
		}

		/// <summary>
		/// Needs at least one loaded layer, because m_layers[0] throws on an empty list. It
		/// replaces any earlier manager, registers controls from the first layer only, and then
		/// lets the manager process the registered set.
		/// </summary>
		public void CreateNavigationManager(ScreenNavigationConfig navigationConfig)
		{
			m_navManager = new NavigationManager(navigationConfig);
			ProcessLayer(m_layers[0].Value);
			m_navManager.ProcessRegisteredButtons();
		}

		/// <summary>
		/// After this, key and lifecycle calls go only to the layers.
		/// </summary>
		public void RemoveNavigationManager()
		{
			m_navManager = null;
		}

		/// <summary>
		/// Adds the layer's own position to the offset passed in, then registers each navigable
		/// child with that container offset and the child's own position given separately. For
		/// example, a button at (5,5) in a layer at (10,20) under the root gives resX 10 and resY
		/// 20, with 5 and 5 passed as its own position.
		/// </summary>
		private void ProcessLayer(InkLayer layer, int x = 0, int y = 0)
		{
			int resX = (int)(x + layer.X);
			int resY = (int)(y + layer.Y);

			foreach (KeyValuePair<string, InkObject> child in layer.m_elements)
			{
				if (child.Value.ObjectType == EInkType.EIK_SLIDER_BUTTON
					|| child.Value.ObjectType == EInkType.EIK_BUTTON_PLACE
					|| child.Value.ObjectType == EInkType.EIK_VIRTUAL_KEY)
				{
					m_navManager.RegisterButton((InkButton)child.Value, resX, (int)child.Value.X, resY, (int)child.Value.Y);
				}
				else if (child.Value.ObjectType == EInkType.EIK_LAYER)
				{
					InkLayer l = (InkLayer)child.Value;
					// Nested layers get the container offset only, because the recursive call adds
					// the child layer's own X and Y itself.
					ProcessLayer(l, resX, resY);
				}
				else if (child.Value.ObjectType == EInkType.EIK_OPTION)
				{
					m_navManager.RegisterButton((InkOption)child.Value, resX, (int)child.Value.X, resY, (int)child.Value.Y);
				}
				else if (child.Value.ObjectType == EInkType.EIK_OPTION_BUTTON)
				{
					InkOptionGroup iog = (InkOptionGroup)child.Value;
					// For composite controls, the composite's own position is added here before
					// recursing into its inner layer, since that inner layer's position is
					// relative to the composite.
					ProcessLayer(iog.OptionButtons, resX + (int)child.Value.X, resY + (int)child.Value.Y);
				}
				else if (child.Value.ObjectType == EInkType.EIK_LEVEL_EDITOR_MENU)
				{
					InkLevelEditorMenu inkMenu = (InkLevelEditorMenu)child.Value;
					ProcessLayer(inkMenu.Menu, resX + (int)child.Value.X, resY + (int)child.Value.Y);
				}
				else if (child.Value.ObjectType == EInkType.EIK_DISK)
				{
					InkFDDDisk inkDisk = (InkFDDDisk)child.Value;
					ProcessLayer(inkDisk.Disk, resX + (int)child.Value.X, resY + (int)child.Value.Y);
				}
				else if (child.Value.ObjectType == EInkType.EIK_SLIDER
						|| child.Value.ObjectType == EInkType.EIK_SLIDER_HIDDEN
						|| child.Value.ObjectType == EInkType.EIK_SLIDER_ONOFF)
				{
					// For sliders, the inner slider button is registered, but at the slider
					// element's own position.
					m_navManager.RegisterButton(((InkSlider)child.Value).SliderButton, resX, (int)child.Value.X, resY, (int)child.Value.Y);
				} else if (child.Value.ObjectType == EInkType.EIK_LEVEL_EDITOR_COMPONENTS)
				{
					ProcessLayer(((InkLevelEditorComponents)child.Value).CurrentScrollableComponent, resX + (int)child.Value.X, resY + (int)child.Value.Y);
				}
			}
		}
		/// <summary>
		/// The setter has an empty body, so the value only ever comes from the constructor.
		/// </summary>
		public ScreenEnum ScreenId
		{
			get { return m_screenId; }
			private set { }
		}
	}
}
