/*
 * Requires implementers to expose one read-only string, GizmosIconPath.
 */
namespace Lightning.Interfaces
{
    public interface IGizmosHelper
    {
        string GizmosIconPath { get; }
    }
}
