namespace torsaTro_Lordenex.Models
{
    /// <summary>
    /// A question category of the asset allsubject.sub.
    /// </summary>
    public class QuesSubject
    {
        public string sid { get; set; }
        public string subjecteng { get; set; }
    }

    /// <summary>
    /// A question of the asset allsubject.sub, in the category sid.
    /// </summary>
    public class topics
    {
        public string sid { get; set; }
        public string ID { get; set; }
        public string topiceng { get; set; }
    }
}
