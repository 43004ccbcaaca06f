/*
 * Reads JSON model data from a folder given as the first command-line argument, computes a weight
 * as cross-section area times member length times unit mass, and writes one result line per
 * section and load case into a text file in that folder. GetPathToEMD must run first: it sets the
 * static folder path that GetDeserializedObject prepends and the result path that Main writes to.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;
using Newtonsoft.Json;

namespace TestApp
{
    class BeamCalculator
    {
        static string pathToEMD;
        static string resultPath;
        static string directoryName;
        static void Main()
        {
            Console.WriteLine("Test application. It calculate weight of beam.");

            GetPathToEMD();
            dynamic places = GetDeserializedObject(@"\Places.json");
            // A Section that is not an array counts as one section.
            int sectionCount = places.Section is Newtonsoft.Json.Linq.JArray ? places.Section.Count : 1;
            dynamic load = GetDeserializedObject(@"\Load.json");
            int loadCaseCount;
            if (load.Load is Newtonsoft.Json.Linq.JArray)
                loadCaseCount = load.Load.Count;
            else
                loadCaseCount = 1;
            dynamic crossSection = GetDeserializedObject(@"\CrossSection.json");
            double A = crossSection.CrossSection.Chars.A;
            // The "@" is part of the JSON key being looked up.
            string Material = crossSection.CrossSection.GetValue("@Material");

            dynamic beam = GetDeserializedObject(@"\1DMemberInfo.json");
            double length = beam.Member.Length;
            int type = beam.Member.StructuralType;

            double nCoefficients = 0;
            dynamic materials = GetDeserializedObject(@"\Materials.json");
            double mass = materials.Material.EC.UnitMass;
            double ec = materials.Material.EC.E;
            double g = materials.Material.EC.G;
            double fy = materials.Material.EC.fy;
            double fu = materials.Material.EC.fu;

            //result
            double result = A * length * mass;

            string typeOfElement;
            switch (type)
            {
                case 1:
                    typeOfElement = "Beam";
                    break;
                case 2:
                    typeOfElement = "Column";
                    break;
                default:
                    typeOfElement = "General";
                    break;
            }

            string str = "";
            // Every line carries the same values and only the indices differ, so 2 sections and 3
            // load cases give 6 lines.
            for (int i = 0; i < sectionCount; i++)
            {
                for (int j = 0; j < loadCaseCount; j++)
                {
                    // Doubles are formatted with the current culture, so the decimal separator
                    // depends on machine settings.
                    str += "(:Res :S " + i + " :C " + j + " :V " + result + ";" + mass + ";" + A  + ";" + ec + ";" + g + ";" + fy + ";" + fu + ";" + nCoefficients + "; :VS \"" + typeOfElement + "\"; :EWN EWN.xml|W/01; )\r\n";
                }
            }

            // Encoding.Unicode writes UTF-16 with a byte order mark, replacing any existing file.
            System.IO.File.WriteAllText(resultPath, str, Encoding.Unicode);
        }

        static dynamic GetDeserializedObject(string path)
        {
            // Plain concatenation relies on each file name starting with a backslash.
            var jsonString = File.ReadAllText(pathToEMD + path);
            return JsonConvert.DeserializeObject(jsonString);
        }

        static void GetPathToEMD()
        {
            var arguments = Environment.GetCommandLineArgs();
            if (arguments.Length > 1)
            {
                pathToEMD = arguments[1];
            }
            else
            {
                Console.Error.WriteLine("Usage: BeamCalculator.exe <model folder>");
                Environment.Exit(1);
            }

            int lastIndex = pathToEMD.LastIndexOf('\\');
            // The last path segment names the result file, e.g. C:\Models\Frame gives
            // C:\Models\Frame\Frame.results.
            directoryName = pathToEMD.Substring(lastIndex + 1);
            resultPath = pathToEMD + @"\" + directoryName + ".results";
        }
    }
}
