namespace ElraRix.Services
{
    /// <summary>
    /// Device kind and platform of the running program, as text.
    /// </summary>
    public class FormFactor : global::ElraRix.Shared.Services.IFormFactor
    {
        /// <summary>
        /// The program is a desktop application.
        /// </summary>
        public string GetFormFactor() => "Desktop";

        /// <summary>
        /// The operating system and its version.
        /// </summary>
        public string GetPlatform() => global::System.Runtime.InteropServices.RuntimeInformation.OSDescription;
    }
}
