/*
 * Holds the user's named pens and a saved filter index, and stores both in an XML file beside the
 * executing assembly. Save writes the whole list under an MTP root. Load reads it back, appending
 * one TmtCustomPen per PEN element and filling each missing attribute with a default. Both use
 * FileName, which is recomputed on each access. GetPenByName finds a pen by exact name and serves
 * the pen editor's duplicate check.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;

namespace SymeTro
{
    public class TmtCustomPen
    {
        #region 字段/属性/方法
        public string Name;
        public int Width;
        public Color Color;

        /// <summary>
        /// List and combo controls show the pen's name through this override.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }
        #endregion
    }

    public class TmtCustomPenList : List<TmtCustomPen>
    {
        #region 字段/属性/方法
        /// <summary>
        /// Stored and restored as the Index attribute of FILTERINDEX; no other code in this class
        /// reads it.
        /// </summary>
        public int SaveFilter;

        /// <summary>
        /// 通过名称获得画笔
        /// </summary>
        /// <param name="aPenName"></param>
        /// <returns></returns>
        public TmtCustomPen GetPenByName(String aPenName)
        {
            // A linear search in which the first match wins, using ordinal, case-sensitive
            // comparison. aPenName must not be null, since Equals is called on it; a pen with a
            // null Name simply never matches.
            for (int i = 0; i < this.Count; i++)
            {
                if (aPenName.Equals(this[i].Name))
                {
                    return this[i];
                }
            }
            return null;
        }

        public void Load()
        {
            //没有记录文件
            if (!File.Exists(FileName))
            {
                // With no file, the list keeps whatever pens it already holds.
                return;
            }

            //读取到到的文件
            XmlTextReader f;
            try
            {
                f = new XmlTextReader(FileName);
            }
            catch (Exception)
            {
                // If the reader cannot be created, loading ends silently with the list unchanged.
                return;
            }
            // With no resolver, external references in the document are not fetched.
            f.XmlResolver = null;
            String t;
            try
            {
                // Elements are matched by name at any depth, so the PENS and MTP nesting that Save
                // writes is not checked. Pens are appended without clearing, so loading twice
                // duplicates them.
                while (f.Read())
                {
                    if (f.NodeType == XmlNodeType.Element)
                    {
                        switch (f.Name)
                        {
                            case "FILTERINDEX":
                                t = f.GetAttribute("Index");
                                if (t != null)
                                {
                                    // Int32.Parse throws FormatException on non-numeric text. The
                                    // finally block still closes the reader, the exception
                                    // propagates, and the pens already read stay in the list.
                                    this.SaveFilter = Int32.Parse(t);
                                }
                                else
                                {
                                    this.SaveFilter = 0;
                                }
                                break;
                            case "PEN":
                                TmtCustomPen aPen = new TmtCustomPen();
                                // These attribute names must match the ones Save writes. Otherwise every
                                // pen falls back to the defaults below.
                                t = f.GetAttribute("名称");
                                if (t == null)
                                {
                                    // The default number is Count + 1; for example, if two pens
                                    // are already in the list, the unnamed pen gets number 3.
                                    aPen.Name = "我的画笔#   " + (this.Count + 1).ToString();
                                }
                                else
                                {
                                    aPen.Name = t;
                                }
                                t = f.GetAttribute("宽度");
                                if (t != null)
                                {
                                    aPen.Width = Int32.Parse(t);
                                }
                                else
                                {
                                    aPen.Width = 3;
                                }
                                t = f.GetAttribute("颜色");
                                if (t != null)
                                {
                                    // The color is stored as the signed ToArgb integer, so opaque
                                    // red is -65536, and FromArgb(int) restores alpha as well.
                                    aPen.Color = Color.FromArgb(Int32.Parse(t));
                                }
                                else
                                {
                                    // Without a color attribute the pen is opaque red.
                                    aPen.Color = Color.FromArgb(255, 0, 0);
                                }
                                this.Add(aPen);
                                break;
                        }
                    }
                }
            }
            finally
            {
                f.Close();
            }
        }

        public void Save()
        {
            // The writer creates or overwrites the file. It is constructed before the try, so if
            // construction throws, there is nothing to close.
            XmlTextWriter f = new XmlTextWriter(this.FileName, Encoding.UTF8);
            f.Formatting = Formatting.Indented;
            try
            {
                f.WriteStartDocument();
                f.WriteComment("MiTo Team Paint 设置      ");
                f.WriteStartElement("MTP");
                f.WriteStartElement("FILTERINDEX");
                f.WriteAttributeString("Index", this.SaveFilter.ToString());
                f.WriteEndElement();

                f.WriteStartElement("PENS");
                for (int i = 0; i < this.Count; i++)
                {
                    f.WriteStartElement("PEN");
                    f.WriteAttributeString("名称", this[i].Name);
                    f.WriteAttributeString("宽度", this[i].Width.ToString());
                    f.WriteAttributeString("颜色", this[i].Color.ToArgb().ToString());
                    f.WriteEndElement();
                }
                // The first call closes PENS and the second closes MTP; the end calls must mirror
                // the start calls in reverse order.
                f.WriteEndElement();
                f.WriteEndElement();

                f.Flush();
            }
            finally
            {
                f.Close();
            }
        }

        /// <summary>
        /// 获得配置文件名
        /// </summary>
        public String FileName
        {
            get
            {
                // The CodeBase URI is turned into a local path first. For example, app.exe reads
                // and writes app.xml in the same folder.
                String name = new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath;
                name = Path.GetDirectoryName(name) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(name) + ".xml";
                return name;
            }
        }
        #endregion
    }
}
