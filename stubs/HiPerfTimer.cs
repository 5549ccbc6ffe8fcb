// Stand-in for HiPerfTimer, an outside high-resolution timer class that no registry serves.
// Server.WS.MessageServer only constructs one and calls none of its members, so it has none.
public class HiPerfTimer
{
}
