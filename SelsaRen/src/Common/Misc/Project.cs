using System;
using System.IO;
using System.Xml;

namespace SelsaRen.Common.Misc
{
    /// <summary>
    /// Base of a project file: an XML document whose root element carries the project's name and
    /// file type and a comments element; a derived project adds its own elements in
    /// FillProjectDocument and reads them back in ReadProjectDocument.
    /// </summary>
    public abstract class Project
    {
        protected XmlDocument doc = new XmlDocument();
        protected XmlElement xe;

        /// <summary>
        /// Raised with the file name once a file is loaded.
        /// </summary>
        public event Action<string> FileOpen;

        public delegate void FileActionEvent(string filename);

        /// <summary>
        /// Raised with the file name once the project is saved.
        /// </summary>
        public event FileActionEvent FileSave;

        protected Project()
        {
            xe = doc.CreateElement("project");
            doc.AppendChild(xe);
            IsNew = true;
        }

        public string Name { get; set; }

        public string FileTypeName { get; set; }

        public string FileName { get; set; }

        public string Comments { get; set; }

        public bool IsNew { get; set; }

        public bool IsExists { get; set; }

        public virtual bool IsDirty { get; set; }

        /// <summary>
        /// The file's name with its extension, or the project name while it has no file.
        /// </summary>
        public string ProjectName
        {
            get { return string.IsNullOrEmpty(FileName) ? Name : Path.GetFileName(FileName); }
        }

        public virtual string CurrentExt
        {
            get { return "xml"; }
        }

        public virtual string Filter
        {
            get { return "*." + CurrentExt + "|*." + CurrentExt; }
        }

        /// <summary>
        /// Writes the project to the file; afterwards it is neither new nor dirty.
        /// </summary>
        public void Save(string fileName)
        {
            DoSave(fileName);
            FileName = fileName;
            IsExists = true;
            IsNew = false;
            IsDirty = false;
            if (FileSave != null)
                FileSave(fileName);
        }

        protected virtual void DoSave(string fileName)
        {
            doc = new XmlDocument();
            xe = doc.CreateElement("project");
            doc.AppendChild(xe);
            xe.SetAttribute("name", Name);
            xe.SetAttribute("type", FileTypeName);
            xe.AppendChild(doc.CreateElement("comments")).InnerText = Comments ?? string.Empty;
            FillProjectDocument();
            doc.Save(fileName);
        }

        /// <summary>
        /// Reads the project from the file. Returns false when the derived project cannot read
        /// its part; a file that is missing or no XML throws.
        /// </summary>
        public bool LoadFromFile(string fileName)
        {
            doc = new XmlDocument();
            doc.Load(fileName);
            xe = doc.DocumentElement;
            Name = xe.GetAttribute("name");
            XmlNode comments = xe.SelectSingleNode("comments");
            Comments = comments == null ? string.Empty : comments.InnerText;
            if (!ReadProjectDocument(true))
                return false;
            FileName = fileName;
            IsExists = true;
            IsNew = false;
            IsDirty = false;
            if (FileOpen != null)
                FileOpen(fileName);
            return true;
        }

        public abstract void FillProjectDocument();

        public abstract bool ReadProjectDocument(bool firstTime);
    }
}
