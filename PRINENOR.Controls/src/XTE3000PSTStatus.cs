/*
 * Progress and outcome states, plus a value for when no graph is needed.
 */
using System;

namespace PRINENOR.Controls
{
    public enum XTE3000PSTStatus
    {
        Progress,
        Passed,
        Failed,
        Aborted, 
        NoNeedToShowGraph
    }
}
