/*
 * Defines RadioResult, a flat set of strings for one procedure result: who approved and performed
 * it, the procedure key, name and start, the report key, the section code, and ARROW_DIR.
 */
using System;

namespace PelriNo.Models
{
    public class RadioResult
    {
        public String APPROVED_BY { get; set; }
        public String PERFORMING_BY { get; set; }
        public String PROCEDURE_KEY { get; set; }
        public String PROCEDURE_NAME { get; set; }
        public String PROCEDURE_START { get; set; }
        public String REPORT_KEY { get; set; }
        public String SECTION_CODE { get; set; }
        public String ARROW_DIR { get; set; }
    }
}
