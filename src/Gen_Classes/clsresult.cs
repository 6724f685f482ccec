namespace torsaTro.Gen_Classes
{
    /// <summary>
    /// One row of a numerology result list: a name, its number and the result texts.
    /// </summary>
    public class clsresult
    {
        public string Name { get; set; }
        public string No { get; set; }
        public string Result { get; set; }
        public string Result1 { get; set; }
    }
}
