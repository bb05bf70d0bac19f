/*
 * Type-equivalent local copy of the project engine's file-type enum. It is matched through the
 * type library Guid and full name given to TypeIdentifier, so each number has to equal the
 * engine's value.
 */
using System.Runtime.InteropServices;

namespace Microsoft.VisualStudio.VCProjectEngine
{
    [TypeIdentifier("2FA4AAA3-0285-495E-AC12-8239B65791EA", "Microsoft.VisualStudio.VCProjectEngine.eFileType")]
    public enum eFileType
    {
        /// <summary>
        /// eFileTypeDefault is -1, below the zero-based codes that follow.
        /// </summary>
        eFileTypeDefault = -1,
        eFileTypeCppCode = 0,
        eFileTypeCppClass = 1,
        eFileTypeCppHeader = 2,
        eFileTypeCppForm = 3,
        eFileTypeCppControl = 4,
        eFileTypeText = 5,
        eFileTypeDEF = 6,
        eFileTypeIDL = 7,
        eFileTypeMakefile = 8,
        eFileTypeRGS = 9,
        eFileTypeRC = 10,
        eFileTypeRES = 11,
        eFileTypeXSD = 12,
        eFileTypeXML = 13,
        eFileTypeHTML = 14,
        eFileTypeCSS = 15,
        eFileTypeBMP = 16,
        eFileTypeICO = 17,
        eFileTypeResx = 18,
        eFileTypeScript = 19,
        eFileTypeBSC = 20,
        eFileTypeXSX = 21,
        eFileTypeCppWebService = 22,
        eFileTypeAsax = 23,
        eFileTypeAspPage = 24,
        eFileTypeDocument = 25,
        eFileTypeDiscomap = 26,
        /// <summary>
        /// The numbering skips 27, going from eFileTypeDiscomap at 26 straight to
        /// eFileTypeCSharpFile at 28.
        /// </summary>
        eFileTypeCSharpFile = 28,
        eFileTypeClassDiagram = 29,
        eFileTypeMHT = 30,
        eFileTypePropertySheet = 31,
        eFileTypeCUR = 32,
        eFileTypeManifest = 33,
        eFileTypeRDLC = 34,
        eFileTypeFilters = 35,
        eFileTypeReference = 36,
    }
}
