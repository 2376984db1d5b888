/*
 * Describes one attachment row for a PATNO: file name, identifier, path, title, language, upload
 * date and uploader, all as strings.
 */
using System;

namespace PelriNo.Models
{
    public class JALLAZA_MEDREP_ATTACH
    {
        /// <summary>
        /// This is a nullable 64-bit id, so it stays null until assigned.
        /// </summary>
        public Int64? SEQID { get; set; }
        public string PATNO { get; set; }
        public string FILENAME { get; set; }
        public string FILE_ID { get; set; }
        public string PATH { get; set; }
        public string REPORT_TITLE { get; set; }
        public string REPORT_LANG { get; set; }
        public string UPLOADED_DATE { get; set; }
        public string UPLOADED_BY { get; set; }

    }
}
