namespace CyraLor.classes
{
}
