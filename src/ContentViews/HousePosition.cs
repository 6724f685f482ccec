namespace torsaTro.ContentViews
{
    /// <summary>
    /// One house of a stored SBC chart: its start and end longitude and the planets in it (as
    /// read from the "start,end,planets" entries of the chart text).
    /// </summary>
    public class HousePosition
    {
        public double StartHouse { get; set; }
        public double EndHouse { get; set; }
        public string PlanetsInHouse { get; set; }
    }
}
