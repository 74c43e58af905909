/*
 * Declares an empty SmartBeat class with no members or behaviour.
 */
namespace SmartBeat
{
    public class SmartBeatIOSBinding
    {
    }
}
