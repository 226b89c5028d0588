/*
 * Declares a contract that reports the device's form factor and platform, each as a plain string.
 */
namespace ElraRix.Shared.Services;

public interface IFormFactor
{
    string GetFormFactor();
    string GetPlatform();
}
