// Stand-in for the host platform: the progress of a lengthy operation.
namespace _3S.ElreVia.Core
{
    public interface IProgressCallback
    {
        void NextTask(string stTask, int nSteps = -1, string stUnit = "");

        void TaskProgress(string stText, int nSteps);

        void Finish();

        void TaskProgress(string stText);

        /// <summary>Whether the user may abort the operation now.</summary>
        bool Abortable { get; set; }

        /// <summary>The user asked to abort.</summary>
        bool Aborting { get; }
    }
}
