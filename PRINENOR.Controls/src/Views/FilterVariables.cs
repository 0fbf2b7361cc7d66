/*
 * Holds one set of event-log filter criteria (date range, event-number range, search text,
 * category names); the filter window's constructor reads it to prefill its controls.
 */
using System;
using System.Collections.Generic;

namespace PRINENOR.Controls.Views
{
    public class FilterVariables
    {
        internal DateTime? FromDateTime { get; set; }

        internal DateTime? ToDateTime { get; set; }

        internal int FromEventNumber { get; set; }

        internal int ToEventNumber { get; set; }

        internal string SearchString { get; set; }

        internal List<string> SelectedEventCategories { get; set; }
    }
}
