/*
 * Flashes color and alpha on entity renderer materials, using patterns read from an XML table.
 * Initialize parses that table once into template dictionaries keyed by ID. StartColorTwinkle and
 * StartAlphaTwinkle clone a template for an entity, or re-arm the clone it already has, and Update
 * ticks each active clone every frame. A clone waits out its delay, writes its current color or
 * alpha until its duration ends, and is then removed by Update, with the Stop methods writing the
 * neutral value back. A single static instance is created on demand.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using GameData;
using BattleLogic;
using UnityEngine;
namespace BattleVisual
{
    public class CTwinkleManager : AbstractVisual.TwinkleManager
    {
        /// <summary>
        /// Instance() returns this field as it is, so it is null until CreateInstance runs and
        /// again after ReleaseInstance.
        /// </summary>
        private static AbstractVisual.TwinkleManager m_tSingleton = null;

        public static AbstractVisual.TwinkleManager CreateInstance()
        {
            if(m_tSingleton != null)
            {
                return m_tSingleton;
            }

            m_tSingleton = new CTwinkleManager();
            return m_tSingleton;
        }
        public static AbstractVisual.TwinkleManager Instance()
        {
            return m_tSingleton;
        }

        /// <summary>
        /// Hides the base ReleaseInstance and only drops the static reference. The next
        /// CreateInstance builds a manager with empty dictionaries, which needs Initialize before
        /// any template can be found.
        /// </summary>
        public new static void ReleaseInstance()
        {
            if(m_tSingleton != null)
            {
                m_tSingleton = null;
            }
        }
        /// <summary>
        /// Frame picks a new color on every Update call and ignores each entry's time. Time holds
        /// each color for its time in seconds, the unit of Time.deltaTime.
        /// </summary>
        public enum eTwinkleType
        {
            Frame,
            Time,
        }

        /// <summary>
        /// Template instances only hold parsed data; working copies come from Clone.
        /// MemberwiseClone is a shallow copy, so m_colorInfo is the template's own array and must
        /// stay read-only.
        /// </summary>
        public class ColorTwinkle
        {
            public eTwinkleType m_twinkleType;
            public bool m_bIsRandomChange;
            public int m_nColorCount;
            public TwinkleColorData[] m_colorInfo;

            protected int curColorIndex = 0;
            protected float accTime = 0;
            protected float colorAccTime = 0;
            /// <summary>
            /// Left at its default, DelayState (0), so every fresh clone starts by waiting out its
            /// delay.
            /// </summary>
            protected eTwinkleState twinkleState;
            protected float durationTime = 0;
            protected float delayTime = 0;
            protected Color curColor = new Color();
            protected LSEntity entity = null;
            protected bool bIsStop = false;
            public ColorTwinkle Clone()
            {
                return MemberwiseClone() as ColorTwinkle;
            }

            public bool IsStoped()
            {
                return bIsStop;
            }

            public Color GetCurColor()
            {
                return curColor;
            }

            /// <summary>
            /// accTime serves both phases: it counts the delay, is zeroed on entering the duration,
            /// and then counts the duration. The phase switch and the first color write can happen
            /// in the same call, so a zero delay shows a color on the first Update. accTime grows
            /// after the checks, so the comparison uses time before this frame's delta.
            /// </summary>
            public void Update()
            {
                if (twinkleState == eTwinkleState.DelayState)
                {
                    if (accTime >= delayTime)
                    {
                        twinkleState = eTwinkleState.DurationState;
                        accTime = 0;
                    }
                }

                if (twinkleState == eTwinkleState.DurationState)
                {
                    if (accTime < durationTime)
                    {
                        UpdateColor();
                        entity.Visual.SetRendererMaterialTwinkleColor(curColor.ToLColor());
                    }
                    else
                    {
                        // Past the duration no color is written; the manager's Update sees this
                        // flag and calls StopColorTwinkle, which restores the material.
                        bIsStop = true;
                    }
                }

                accTime += UnityEngine.Time.deltaTime;
            }

            public void UpdateColor()
            {
                if (m_twinkleType == eTwinkleType.Frame)
                {
                    UpdateFrameColor();
                }
                else //eTwinkleType.Time
                {
                    UpdateTimeColor();
                }
            }
            protected void UpdateTimeColor()
            {
                // Needs at least one entry; with none, indexing m_colorInfo throws.
                TwinkleColorData tempColorData = m_colorInfo[curColorIndex];
                if (!m_bIsRandomChange)
                {
                    if (colorAccTime >= tempColorData.time) //切换颜色
                    {
                        curColorIndex++;
                        curColorIndex %= m_nColorCount;
                        colorAccTime = 0;
                        tempColorData = m_colorInfo[curColorIndex];
                    }
                }
                else
                {
                    if (colorAccTime >= tempColorData.time)  //切换颜色
                    {
                        // Random.value lies in 0..1, so n is 0..1000, and n % count gives an
                        // index. A draw equal to the current index steps one forward instead, so
                        // with two or more colors every switch changes color. Example: count 3,
                        // current 1 and value 0.4 give n 400 and 400 % 3 = 1, so the index becomes
                        // 2.
                        int n = (int)(UnityEngine.Random.value * 1000);
                        int index = n % m_nColorCount;
                        if (index != curColorIndex)
                        {
                            curColorIndex = index;
                        }
                        else
                        {
                            curColorIndex++;
                            curColorIndex %= m_nColorCount;
                        }
                        colorAccTime = 0;
                        tempColorData = m_colorInfo[curColorIndex];
                    }
                }

                curColor.r = tempColorData.r;
                curColor.g = tempColorData.g;
                curColor.b = tempColorData.b;
                curColor.a = tempColorData.a;
                // colorAccTime grows after the check, so a color with time t stays until the first
                // call at or past t seconds after it was chosen.
                colorAccTime += UnityEngine.Time.deltaTime;
            }

            /// <summary>
            /// In sequential mode the entry is read before the index advances, so each call shows
            /// the current entry; with three colors from index 0, the calls show 0, 1, 2, 0. The
            /// random branch moves first and then reads the new entry.
            /// </summary>
            protected void UpdateFrameColor()
            {
                TwinkleColorData tempColorData = m_colorInfo[curColorIndex];
                if (!m_bIsRandomChange)
                {
                    curColorIndex++;
                    curColorIndex %= m_nColorCount;
                }
                else
                {
                    int n = (int)(UnityEngine.Random.value * 1000);
                    int index = n % m_nColorCount;
                    if (index != curColorIndex)
                    {
                        curColorIndex = index;
                    }
                    else
                    {
                        curColorIndex++;
                        curColorIndex %= m_nColorCount;
                    }
                    tempColorData = m_colorInfo[curColorIndex];
                }
                curColor.r = tempColorData.r;
                curColor.g = tempColorData.g;
                curColor.b = tempColorData.b;
                curColor.a = tempColorData.a;
            }

            /// <summary>
            /// Delay and duration arrive in frames and are turned into time by
            /// LSDefine.FrameToTime. Only accTime is reset; twinkleState, the color index,
            /// colorAccTime and bIsStop keep their values when a running clone is re-armed.
            /// </summary>
            public void SetTwinkleInfo(LSEntity _entity, int _delaytime, int _durationtime)
            {
                entity = _entity;
                delayTime = LSDefine.FrameToTime(_delaytime);
                durationTime = LSDefine.FrameToTime(_durationtime);
                accTime = 0;
            }
            public void RecoverEntity(LSEntity entity)
            {
                // Writes a fixed white, zero-alpha color through the same call Update uses;
                // StopColorTwinkle calls this before dropping the clone.
                entity.Visual.SetRendererMaterialTwinkleColor(new LColor(1f, 1f, 1f, 0)); ;
            }
        }

        /// <summary>
        /// Uses the same delay-then-duration scheme as ColorTwinkle, but drives a single alpha that
        /// can blend linearly toward the next entry instead of jumping.
        /// </summary>
        public class AlphaTwinkle
        {
            public bool m_bIsAdd = false;
            public int m_nAlphaCount;
            public AlphaTwinkleData[] m_alphaInfo;

            protected int curAlphaIndex = 0;
            protected float accTime = 0;
            protected float alphaAccTime = 0;
            protected eTwinkleState twinkleState;
            /// <summary>
            /// Starts at 1, so GetCurAlpha reads opaque before the first UpdateAlpha.
            /// </summary>
            protected float curAlpha = 1f;
            protected float durationTime = 0;
            protected float delayTime = 0;
            protected LSEntity entity = null;
            protected bool bIsStop = false;
            public AlphaTwinkle Clone()
            {
                return MemberwiseClone() as AlphaTwinkle;
            }

            public bool IsStoped()
            {
                return bIsStop;
            }

            public float GetCurAlpha()
            {
                return curAlpha;
            }

            public void SetTwinkleInfo(LSEntity _entity, int _delayframe, int _durationfram)
            {
                delayTime = LSDefine.FrameToTime(_delayframe);
                durationTime = LSDefine.FrameToTime(_durationfram);
                entity = _entity;
                accTime = 0;
            }

            /// <summary>
            /// Restores alpha 1 with the second argument false, whatever m_bIsAdd was.
            /// </summary>
            public void RecoverEntity(LSEntity entity)
            {
                entity.Visual.SetRendererMaterialAlpha(1, false);
            }
            public void  Update()
            {
                if (twinkleState == eTwinkleState.DelayState)
                {
                    if (accTime >= delayTime)
                    {
                        twinkleState = eTwinkleState.DurationState;
                        accTime = 0;
                    }
                }
                
                if (twinkleState == eTwinkleState.DurationState)
                {
                    if (accTime < durationTime)
                    {
                        UpdateAlpha();
                        entity.Visual.SetRendererMaterialAlpha(curAlpha, m_bIsAdd);
                    }
                    else
                    {
                        bIsStop = true;
                    }
                }

                accTime += UnityEngine.Time.deltaTime;
            }

            /// <summary>
            /// Each entry is held for its time in seconds, stepping in order with wrap-around. With
            /// isAutoBlend, the value moves from this entry's a toward the next entry's a by the
            /// fraction alphaAccTime / time. Example: a 0.2, next 0.8, time 0.5 and 0.25 s elapsed
            /// give 0.2 + 0.6 * 0.25 / 0.5 = 0.5. The last entry blends toward the first.
            /// </summary>
            public void UpdateAlpha()
            {
                AlphaTwinkleData tempAlphaData = m_alphaInfo[curAlphaIndex];
                if (alphaAccTime >= tempAlphaData.time) //切换颜色
                {
                    curAlphaIndex++;
                    curAlphaIndex %= m_nAlphaCount;
                    alphaAccTime = 0;
                    tempAlphaData = m_alphaInfo[curAlphaIndex];
                }

                if (tempAlphaData.isAutoBlend == true)//需要过度
                {
                    int nextAlphaIndex = (curAlphaIndex + 1) % m_nAlphaCount;
                    AlphaTwinkleData nextAlphaData = m_alphaInfo[nextAlphaIndex];
                    curAlpha = tempAlphaData.a + ((nextAlphaData.a - tempAlphaData.a) * alphaAccTime / tempAlphaData.time);
                }
                else
                {
                    curAlpha = tempAlphaData.a;
                }

                // Only the top is clamped: values above 1 become 1, and values below 0 pass
                // through.
                curAlpha = curAlpha <= 1 ? curAlpha : 1;

                alphaAccTime += UnityEngine.Time.deltaTime;
            }
        }

        /// <summary>
        /// a is the XML value divided by 255, time is in seconds, and isAutoBlend stays false
        /// unless the XML sets AutoBlend.
        /// </summary>
        public struct AlphaTwinkleData
        {
            public float a;
            public float time;
            public bool isAutoBlend;
        }

        public struct TwinkleColorData
        {
            public float r;
            public float g;
            public float b;
            public float a;
            public float time;
        }

        private Dictionary<int, ColorTwinkle> m_dictColorTwinkleTemplate = new Dictionary<int, ColorTwinkle>();
        private Dictionary<int, AlphaTwinkle> m_dictAlphaTwinkleTemplate = new Dictionary<int, AlphaTwinkle>();

        /// <summary>
        /// Holds at most one active clone per entity in each map. The maps are separate, so an
        /// entity can run a color and an alpha twinkle at the same time.
        /// </summary>
        private Dictionary<LSEntity, ColorTwinkle> m_dictColorTwinkle = new Dictionary<LSEntity, ColorTwinkle>();
        private Dictionary<LSEntity, AlphaTwinkle> m_dictAlphaTwinkle = new Dictionary<LSEntity, AlphaTwinkle>();

        public enum eTwinkleState
        {
            DelayState = 0,
            DurationState = 1,
        }

        public override void Initialize()
        {
            string data = FileSystem.Instance().LoadXml(XmlFile.TwinkleData);
            ParseData(data);
        }

        /// <summary>
        /// Expects a TwinkleData root with Twinkle children for color patterns and AlphaTwinkle
        /// children for alpha patterns. A missing or malformed numeric attribute makes its Parse
        /// call throw, and a repeated ID makes Dictionary.Add throw, stopping the load part way.
        /// float.Parse uses the current culture, so the file's decimal separator must match it.
        /// </summary>
        private void ParseData(string xmlData)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xmlData);

            XmlNode root = doc.SelectSingleNode("TwinkleData");

            XmlNodeList nodelist_ColorTwinkle = root.SelectNodes("Twinkle");
            for (int i = 0; i < nodelist_ColorTwinkle.Count; i++)
            {
                ColorTwinkle tempColorTwinkle = new ColorTwinkle();
                XmlElement ele = nodelist_ColorTwinkle[i] as XmlElement;
                int id = int.Parse(ele.GetAttribute("ID"));
                string type = ele.GetAttribute("type");
                string israndom = ele.GetAttribute("israndom");

                // A type other than Frame or Time leaves the enum default, Frame. israndom counts
                // only when it is exactly "true".
                if (type == "Frame")
                {
                    tempColorTwinkle.m_twinkleType = eTwinkleType.Frame;
                }
                else if (type == "Time")
                {
                    tempColorTwinkle.m_twinkleType = eTwinkleType.Time;
                }
                if (israndom == "true")
                {
                    tempColorTwinkle.m_bIsRandomChange = true;
                }
                else
                {
                    tempColorTwinkle.m_bIsRandomChange = false;
                }

                XmlNodeList nodelist_Color = ele.SelectNodes("Color");
                tempColorTwinkle.m_nColorCount = nodelist_Color.Count;
                tempColorTwinkle.m_colorInfo = new TwinkleColorData[nodelist_Color.Count];
                for (int j = 0; j < nodelist_Color.Count; j++)
                {
                    XmlElement ele_Color = nodelist_Color[j] as XmlElement;
                    // Channels are divided by 255, so the file holds 0..255 values: 255 becomes
                    // 1.0 and 128 about 0.502. time is kept as written and compared against
                    // seconds.
                    float r = float.Parse(ele_Color.GetAttribute("r")) / 255;
                    float g = float.Parse(ele_Color.GetAttribute("g")) / 255;
                    float b = float.Parse(ele_Color.GetAttribute("b")) / 255;
                    float a = float.Parse(ele_Color.GetAttribute("a")) / 255;
                    float time = float.Parse(ele_Color.GetAttribute("time"));

                    tempColorTwinkle.m_colorInfo[j].r = r;
                    tempColorTwinkle.m_colorInfo[j].g = g;
                    tempColorTwinkle.m_colorInfo[j].b = b;
                    tempColorTwinkle.m_colorInfo[j].a = a;
                    tempColorTwinkle.m_colorInfo[j].time = time;
                }
                m_dictColorTwinkleTemplate.Add(id, tempColorTwinkle);
            }

            XmlNodeList nodelist_AlphaTwinkle = root.SelectNodes("AlphaTwinkle");
            for (int i = 0; i < nodelist_AlphaTwinkle.Count; i++)
            {
                AlphaTwinkle tempAlphaTwinkle = new AlphaTwinkle();
                XmlElement ele = nodelist_AlphaTwinkle[i] as XmlElement;
                int id = int.Parse(ele.GetAttribute("ID"));

                // IsAdd and AutoBlend are optional and default to false. When present they must
                // parse with bool.Parse, which ignores letter case.
                if (ele.HasAttribute("IsAdd"))
                {
                    tempAlphaTwinkle.m_bIsAdd = bool.Parse(ele.GetAttribute("IsAdd"));
                }
                XmlNodeList nodelist_Alpha = ele.SelectNodes("Alpha");
                tempAlphaTwinkle.m_nAlphaCount = nodelist_Alpha.Count;
                tempAlphaTwinkle.m_alphaInfo = new AlphaTwinkleData[nodelist_Alpha.Count];
                for (int j = 0; j < nodelist_Alpha.Count; j++)
                {
                    XmlElement ele_Alpha = nodelist_Alpha[j] as XmlElement;
                    float a = float.Parse(ele_Alpha.GetAttribute("a")) / 255;
                    float time = float.Parse(ele_Alpha.GetAttribute("time"));
                    if (ele_Alpha.HasAttribute("AutoBlend"))
                    {
                        tempAlphaTwinkle.m_alphaInfo[j].isAutoBlend = bool.Parse(ele_Alpha.GetAttribute("AutoBlend"));
                    }

                    tempAlphaTwinkle.m_alphaInfo[j].a = a;
                    tempAlphaTwinkle.m_alphaInfo[j].time = time;
                }
                m_dictAlphaTwinkleTemplate.Add(id, tempAlphaTwinkle);
            }
        }

        /// <summary>
        /// Returns a fresh clone on each call, so every entity gets its own counters; returns null
        /// for an unknown ID.
        /// </summary>
        public AlphaTwinkle GetAlphaTwinkleByID(int id)
        {
            if(m_dictAlphaTwinkleTemplate.ContainsKey(id))
            {
                AlphaTwinkle tempAlphaTwinkle;
                m_dictAlphaTwinkleTemplate.TryGetValue(id, out tempAlphaTwinkle);
                return tempAlphaTwinkle.Clone();
            }

            return null;
        }

        public ColorTwinkle GetColorTwinkleByID(int id)
        {
            if (m_dictColorTwinkleTemplate.ContainsKey(id))
            {
                ColorTwinkle tempColorTwinkle;
                m_dictColorTwinkleTemplate.TryGetValue(id, out tempColorTwinkle);
                return tempColorTwinkle.Clone();
            }

            return null;
        }

        /// <summary>
        /// A non-positive duration is ignored and leaves any running color twinkle untouched,
        /// unlike StartAlphaTwinkle, which stops it. If the entity already has a twinkle, only its
        /// timing is re-armed; id is not consulted, so the existing pattern stays. An unknown id
        /// adds nothing.
        /// </summary>
        public override void StartColorTwinkle(int id, object o, int delaytime, int durationtime)
        {
            if (!(durationtime > 0))
                return;
            LSEntity entity = o as LSEntity;
            if (!m_dictColorTwinkle.ContainsKey(entity))
            {
                ColorTwinkle tempColorTwinkle = GetColorTwinkleByID(id);
                if (tempColorTwinkle != null)
                {
                    tempColorTwinkle.SetTwinkleInfo(entity, delaytime, durationtime);
                    m_dictColorTwinkle.Add(entity, tempColorTwinkle);
                }
            }
            else
            {
                ColorTwinkle tempColorTwinkle;
                m_dictColorTwinkle.TryGetValue(entity, out tempColorTwinkle);
                tempColorTwinkle.SetTwinkleInfo(entity, delaytime, durationtime);
            }
        }
        public void StartColorTwinkle(int id, JalreRia.EntityBase entity, float delaytime, float durationtime)
        {
        }
        /// <summary>
        /// Restores the material before removal so the tint does not stay at the last flashed
        /// color. Does nothing for an entity without a color twinkle.
        /// </summary>
        public override void StopColorTwinkle(LSEntity entity)
        {
            if(m_dictColorTwinkle.ContainsKey(entity))
            {
                ColorTwinkle tempColorTwinkle;
                m_dictColorTwinkle.TryGetValue(entity, out tempColorTwinkle);
                tempColorTwinkle.RecoverEntity(entity);
                m_dictColorTwinkle.Remove(entity);
            }
        }

        /// <summary>
        /// Follows the same rules as StartColorTwinkle, except that a non-positive duration stops
        /// and restores any running alpha twinkle for the entity.
        /// </summary>
        public override void StartAlphaTwinkle(int id, LSEntity entity, int delaytime, int durationtime)
        {
            if (!(durationtime > 0))
            {
                StopAlphaTwinkle(entity);
            }
            else if (!m_dictAlphaTwinkle.ContainsKey(entity))
            {
                AlphaTwinkle tempAlphaTwinkle = GetAlphaTwinkleByID(id);
                if (tempAlphaTwinkle != null)
                {
                    tempAlphaTwinkle.SetTwinkleInfo(entity, delaytime, durationtime);
                    m_dictAlphaTwinkle.Add(entity, tempAlphaTwinkle);
                }
            }
            else
            {
                AlphaTwinkle tempAlphaTwinkle;
                m_dictAlphaTwinkle.TryGetValue(entity, out tempAlphaTwinkle);
                tempAlphaTwinkle.SetTwinkleInfo(entity, delaytime, durationtime);
            }
        }

        public override void StopAlphaTwinkle(LSEntity entity)
        {
            if (m_dictAlphaTwinkle.ContainsKey(entity))
            {
                AlphaTwinkle tempAlphaTwinkle;
                m_dictAlphaTwinkle.TryGetValue(entity, out tempAlphaTwinkle);
                tempAlphaTwinkle.RecoverEntity(entity);
                m_dictAlphaTwinkle.Remove(entity);
            }
        }

        /// <summary>
        /// Must run every frame, because all timing advances by Time.deltaTime inside each clone's
        /// Update. Finished entities are collected and stopped after the loop, since the Stop
        /// methods remove from the dictionary and removing during foreach throws. A clone flagged
        /// in this pass is restored and removed in the same call.
        /// </summary>
        public override void Update()
        {
            
            List<LSEntity> stopEntity = new List<LSEntity>();
            //遍历闪光组
            foreach (var item in m_dictColorTwinkle)
            {
                item.Value.Update();
                if (item.Value.IsStoped())
                {
                    stopEntity.Add(item.Key);
                }
            }

            for(int i = 0; i < stopEntity.Count; i++)
            {
                StopColorTwinkle(stopEntity[i]);
            }
            // The list is cleared and reused for the alpha pass, so color and alpha stops are
            // handled independently.
            stopEntity.Clear();
            //遍历透明度
            foreach (var item in m_dictAlphaTwinkle)
            {
                item.Value.Update();
                if (item.Value.IsStoped())
                {
                    stopEntity.Add(item.Key);
                } 
            }

            for (int i = 0; i < stopEntity.Count; i++)
            {
                StopAlphaTwinkle(stopEntity[i]);
            }
        }
    }
}
