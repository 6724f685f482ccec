// Stand-in for the app's backend servers: the translation table sent at login and in
// gen/getFirstRunData, in the shape of the app's Language class (one string property per
// language; English is the key).
namespace torsaTro.Server
{
    /// <summary>
    /// Builds the translation table as a list of dictionaries, one per entry of Rows, each keyed by
    /// every name in Props. Each row is split on '|', and every language is first given the English
    /// text of column 0. Hindi, Marathi, French, German, Dutch and Spanish are then overwritten
    /// from columns 1 to 6, so the remaining languages keep the English text. Json serializes that
    /// list with Reply.Ser, and UpdatedAt is a fixed date.
    /// </summary>
    static class Languages
    {
        public static readonly DateTime UpdatedAt = new DateTime(2024, 1, 1);

        static readonly string[] Props =
        {
            "English", "Hindi", "Punjabi", "Gujarati", "Marathi", "Bengali", "Oriya", "Kannad",
            "Malayalam", "Tamil", "Telgu", "French", "German", "Dutch", "Spanish",
        };

        // English | Hindi | Marathi | French | German | Dutch | Spanish. The other Indian
        // languages carry the English text (the app falls back to the key the same way).
        static readonly string[] Rows =
        {
            "Horoscope|कुंडली|कुंडली|Horoscope|Horoskop|Horoscoop|Horóscopo",
            "Predictions|भविष्यवाणी|भविष्य|Prédictions|Vorhersagen|Voorspellingen|Predicciones",
            "Numerology|अंक ज्योतिष|अंकशास्त्र|Numérologie|Numerologie|Numerologie|Numerología",
            "Match|मिलान|जुळवणी|Compatibilité|Abgleich|Match|Compatibilidad",
            "Transit|गोचर|गोचर|Transit|Transit|Transit|Tránsito",
            "Transit on Lagna|लग्न पर गोचर|लग्नावर गोचर|Transit sur l'ascendant|Transit auf dem Aszendenten|Transit op de ascendant|Tránsito sobre el ascendente",
            "Dasha Phal|दशा फल|दशा फळ|Résultats des dashas|Dasha-Ergebnisse|Dasha-resultaten|Resultados de dasha",
            "Lal Kitab|लाल किताब|लाल किताब|Lal Kitab|Lal Kitab|Lal Kitab|Lal Kitab",
            "Remedies|उपाय|उपाय|Remèdes|Heilmittel|Remedies|Remedios",
            "Muhurta|मुहूर्त|मुहूर्त|Muhurta|Muhurta|Muhurta|Muhurta",
            "Daily Lagna|दैनिक लग्न|दैनिक लग्न|Ascendant quotidien|Täglicher Aszendent|Dagelijkse ascendant|Ascendente diario",
            "Hora|होरा|होरा|Hora|Hora|Hora|Hora",
            "Login|लॉगिन|लॉगिन|Connexion|Anmelden|Inloggen|Iniciar sesión",
            "Logout|लॉगआउट|लॉगआउट|Déconnexion|Abmelden|Uitloggen|Cerrar sesión",
            "Language|भाषा|भाषा|Langue|Sprache|Taal|Idioma",
            "Planet Positions|ग्रह स्थिति|ग्रह स्थिती|Positions des planètes|Planetenpositionen|Planeetposities|Posiciones planetarias",
            "Lagna Chart|लग्न कुंडली|लग्न कुंडली|Carte de l'ascendant|Aszendentenkarte|Ascendantkaart|Carta del ascendente",
            "Transit Chart|गोचर कुंडली|गोचर कुंडली|Carte des transits|Transitkarte|Transitkaart|Carta de tránsitos",
            "Panchang|पंचांग|पंचांग|Panchang|Panchang|Panchang|Panchang",
            "Tithi|तिथि|तिथी|Tithi|Tithi|Tithi|Tithi",
            "Nakshatra|नक्षत्र|नक्षत्र|Nakshatra|Nakshatra|Nakshatra|Nakshatra",
            "Yoga|योग|योग|Yoga|Yoga|Yoga|Yoga",
            "Karan|करण|करण|Karana|Karana|Karana|Karana",
            "Paksha|पक्ष|पक्ष|Paksha|Paksha|Paksha|Paksha",
            "Month|मास|महिना|Mois|Monat|Maand|Mes",
            "Ascendant|लग्न|लग्न|Ascendant|Aszendent|Ascendant|Ascendente",
            "Sun|सूर्य|सूर्य|Soleil|Sonne|Zon|Sol",
            "Moon|चंद्र|चंद्र|Lune|Mond|Maan|Luna",
            "Mars|मंगल|मंगळ|Mars|Mars|Mars|Marte",
            "Mercury|बुध|बुध|Mercure|Merkur|Mercurius|Mercurio",
            "Jupiter|गुरु|गुरु|Jupiter|Jupiter|Jupiter|Júpiter",
            "Venus|शुक्र|शुक्र|Vénus|Venus|Venus|Venus",
            "Saturn|शनि|शनी|Saturne|Saturn|Saturnus|Saturno",
            "Rahu|राहु|राहू|Rahu|Rahu|Rahu|Rahu",
            "Ketu|केतु|केतू|Ketu|Ketu|Ketu|Ketu",
            "Uranus|यूरेनस|हर्षल|Uranus|Uranus|Uranus|Urano",
            "Neptune|नेपच्यून|नेपच्यून|Neptune|Neptun|Neptunus|Neptuno",
            "Pluto|प्लूटो|प्लूटो|Pluton|Pluto|Pluto|Plutón",
            "Aries|मेष|मेष|Bélier|Widder|Ram|Aries",
            "Taurus|वृषभ|वृषभ|Taureau|Stier|Stier|Tauro",
            "Gemini|मिथुन|मिथुन|Gémeaux|Zwillinge|Tweelingen|Géminis",
            "Cancer|कर्क|कर्क|Cancer|Krebs|Kreeft|Cáncer",
            "Leo|सिंह|सिंह|Lion|Löwe|Leeuw|Leo",
            "Virgo|कन्या|कन्या|Vierge|Jungfrau|Maagd|Virgo",
            "Libra|तुला|तूळ|Balance|Waage|Weegschaal|Libra",
            "Scorpio|वृश्चिक|वृश्चिक|Scorpion|Skorpion|Schorpioen|Escorpio",
            "Sagittarius|धनु|धनु|Sagittaire|Schütze|Boogschutter|Sagitario",
            "Capricorn|मकर|मकर|Capricorne|Steinbock|Steenbok|Capricornio",
            "Aquarius|कुंभ|कुंभ|Verseau|Wassermann|Waterman|Acuario",
            "Pisces|मीन|मीन|Poissons|Fische|Vissen|Piscis",
            "Purnima|पूर्णिमा|पौर्णिमा|Pleine lune|Vollmond|Volle maan|Luna llena",
            "Amavasya|अमावस्या|अमावस्या|Nouvelle lune|Neumond|Nieuwe maan|Luna nueva",
            "Shukla|शुक्ल|शुक्ल|Croissante|Zunehmend|Wassend|Creciente",
            "Krishna|कृष्ण|कृष्ण|Décroissante|Abnehmend|Afnemend|Menguante",
            "Sunday|रविवार|रविवार|Dimanche|Sonntag|Zondag|Domingo",
            "Monday|सोमवार|सोमवार|Lundi|Montag|Maandag|Lunes",
            "Tuesday|मंगलवार|मंगळवार|Mardi|Dienstag|Dinsdag|Martes",
            "Wednesday|बुधवार|बुधवार|Mercredi|Mittwoch|Woensdag|Miércoles",
            "Thursday|गुरुवार|गुरुवार|Jeudi|Donnerstag|Donderdag|Jueves",
            "Friday|शुक्रवार|शुक्रवार|Vendredi|Freitag|Vrijdag|Viernes",
            "Saturday|शनिवार|शनिवार|Samedi|Samstag|Zaterdag|Sábado",
            "Mitra|मित्र|मित्र|Ami|Freund|Vriend|Amigo",
            "Shatru|शत्रु|शत्रू|Ennemi|Feind|Vijand|Enemigo",
            "Sam|सम|सम|Neutre|Neutral|Neutraal|Neutral",
            "Ati-Mitra|अति मित्र|अति मित्र|Grand ami|Großer Freund|Grote vriend|Gran amigo",
            "Ati-Shatru|अति शत्रु|अति शत्रू|Grand ennemi|Großer Feind|Grote vijand|Gran enemigo",
            "Day Hora|दिन होरा|दिवस होरा|Horas du jour|Tages-Hora|Dag-hora|Horas del día",
            "Night Hora|रात्रि होरा|रात्र होरा|Horas de la nuit|Nacht-Hora|Nacht-hora|Horas de la noche",
            "Ending Time|समाप्ति समय|समाप्ती वेळ|Heure de fin|Endzeit|Eindtijd|Hora de fin",
            "Transit Details|गोचर विवरण|गोचर तपशील|Détails du transit|Transitdetails|Transitdetails|Detalles del tránsito",
            "Name|नाम|नाव|Nom|Name|Naam|Nombre",
            "Date|तारीख|तारीख|Date|Datum|Datum|Fecha",
            "Place|स्थान|स्थान|Lieu|Ort|Plaats|Lugar",
            "Male|पुरुष|पुरुष|Homme|Männlich|Man|Hombre",
            "Female|स्त्री|स्त्री|Femme|Weiblich|Vrouw|Mujer",
            "Save|सहेजें|जतन करा|Enregistrer|Speichern|Opslaan|Guardar",
            "Open|खोलें|उघडा|Ouvrir|Öffnen|Openen|Abrir",
            "Settings|सेटिंग्स|सेटिंग्ज|Paramètres|Einstellungen|Instellingen|Ajustes",
        };

        public static List<Dictionary<string, string>> Table()
        {
            var list = new List<Dictionary<string, string>>();
            foreach (var row in Rows)
            {
                var c = row.Split('|');
                var d = new Dictionary<string, string>();
                foreach (var p in Props) d[p] = c[0];
                d["Hindi"] = c[1];
                d["Marathi"] = c[2];
                d["French"] = c[3];
                d["German"] = c[4];
                d["Dutch"] = c[5];
                d["Spanish"] = c[6];
                list.Add(d);
            }
            return list;
        }

        public static string Json() => Reply.Ser(Table());
    }
}
