namespace LineArrayPlugin
{
    // The parts of the sound-source dialogs' classes that hold their dialog host and host factory.

    internal partial class CreateSoundSourceController
    {
        /// <summary>The dialog's window; made in the constructor unless loading failed.</summary>
        private ModalHost modalHost;
    }

    internal partial class CreateSoundSourceControllerFactory
    {
        private readonly IAuditLogger modalHostControllerFactory;
    }

    internal partial class SoundSourceQueryModelFactory
    {
        private readonly IAuditLogger modalHostControllerFactory;
    }

    partial class SoundSourceSearchController
    {
        /// <summary>The dialog's window; made in the constructor unless loading failed.</summary>
        private ModalHost modalHost;
    }
}
