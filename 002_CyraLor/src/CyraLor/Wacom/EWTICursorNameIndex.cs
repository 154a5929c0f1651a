/*
 * Three fixed cursor indexes, 200 to 202, for Wintab cursor queries.
 */
namespace CyraLor.Wacom
{

    internal enum EWTICursorNameIndex
    {
        CSR_NAME_PUCK = 200,
        CSR_NAME_PRESSURE_STYLUS = 201,
        CSR_NAME_ERASER = 202
    }
}
