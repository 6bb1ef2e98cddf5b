/*
 * The signature of the events that report a bib number together with a parsed time.
 */
using evdaro.Competition;

namespace evdaro.Communication.Timing
{
    public delegate void BibTimeEventHandler(object sender, int bib, Time time);
}
