/*
 * Names the root folder, the databases subfolder and the XML file names for the string and Xbox
 * input databases.
 */
namespace TELSALIA.Database
{
    public static class DatabaseConstants_G
    {
        // Folder
        public const string ZALVOVIK_FOLDER = "TELSALIA";
        public const string ZALVOVIK_DATABASES_FOLDER = "Databases";
        
        public const string STRING_DATABASE_XML = "Strings.xml";

        public const string XBOX_INPUT_DATABASE_XML = "XboxInputs.xml";
    }
}
