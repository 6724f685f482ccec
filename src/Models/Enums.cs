/*
 * Defines astrology option enumerations for ayanamsa choices, chart styles, name shortening and
 * display languages, whose numeric values matter wherever they are stored.
 */
namespace torsaTro.Models
{
    public enum Ayan
    { 
        NC_Lahari=256,
        BV_Raman=257,
        KP_=258,
        KP_2=259,
        Sayan_=260,
        Sri_Sanatan=261,
        Manu_=262,
        SPS_=263
    }
       /// <summary>
       /// Each member is cast from Ayan, so both enums share the values 256 to 263 and convert into
       /// each other by casting without loss.
       /// </summary>
       public enum Ayanamsa
    {
        ayanNCLahari=(int)Ayan.NC_Lahari,
        ayanSriSanatan=(int)Ayan.Sri_Sanatan,
        ayanKP=(int)Ayan.KP_,
        ayanKP2=(int)Ayan.KP_2,
        ayanBVRaman=(int)Ayan.BV_Raman,
        ayanManu=(int)Ayan.Manu_,
        ayanSayan=(int)Ayan.Sayan_,
        ayanSPS=(int)Ayan.SPS_
    }
    public enum chartstyle
    {
        Northern,
        /// <summary>
        /// North aliases Northern at 0, so South becomes 1 and Bangla 2.
        /// </summary>
        North = Northern,
        South,
        Bangla
    }
    public enum ShortName
    {


        Short,
        VeryShort


    }

     public enum language
    {
        English,
        Hindi,
        Punjabi,
        Gujarati,
        Marathi,
        Bengali,
        Oriya,
        Kannad,
        Malayalam,
        Tamil,
        Telgu,
        French,
        German,
        Dutch,
        Spanish
       
      

    }
}
