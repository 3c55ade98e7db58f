using System;
using System.Linq;
using System.Text;

namespace LineArrayPlugin
{
    /// <summary>
    /// Whether an optimization may start for a source: an IIR (vendor) optimization only for a
    /// source whose definition is on the signed whitelist; any other needs no precondition.
    /// </summary>
    internal class IirPreconditionChecker
    {
        private readonly IirSelectionChecker selectionChecker;
        private readonly SoundSourceWhitelistChecker whitelistChecker;

        public IirPreconditionChecker(IirSelectionChecker selectionChecker, SoundSourceWhitelistChecker whitelistChecker)
        {
            this.selectionChecker = selectionChecker;
            this.whitelistChecker = whitelistChecker;
        }

        public bool IsMet(IWorkspaceItem item)
        {
            return !selectionChecker.IsIirSelected(item) || whitelistChecker.IsWhitelisted(item);
        }
    }

    /// <summary>
    /// Whether a source's optimization is the IIR one: a late-stage source is optimized by the
    /// vendor optimizer (OptimizationSession), whose filters are IIR filters.
    /// </summary>
    internal class IirSelectionChecker
    {
        public bool IsIirSelected(IWorkspaceItem item)
        {
            return item.Style == Stage.End;
        }
    }

    /// <summary>
    /// Whether a source's definition is on the feature's whitelist. The list is a user setting, so
    /// an entry counts only when it is signed with the program's key: each entry is the
    /// definition's title, a ':' and the base64 signature of the title's UTF-8 bytes.
    /// </summary>
    internal class SoundSourceWhitelistChecker
    {
        private readonly ILabelSource whitelist;
        private readonly SignatureVerifier2 verifier;

        public SoundSourceWhitelistChecker(ILabelSource whitelist, SignatureVerifier2 verifier)
        {
            this.whitelist = whitelist;
            this.verifier = verifier;
        }

        public bool IsWhitelisted(IWorkspaceItem item)
        {
            string title = item.Info.Title;
            return whitelist.Labels.Any(entry => IsSignedEntryFor(entry, title));
        }

        private bool IsSignedEntryFor(string entry, string title)
        {
            // Base64 holds no ':', so the last one ends the title.
            int separator = entry.LastIndexOf(':');
            if (separator < 0 || entry.Substring(0, separator) != title)
            {
                return false;
            }
            return verifier.Verify(Encoding.UTF8.GetBytes(title), entry.Substring(separator + 1));
        }
    }

    /// <summary>Checks signatures against the key its provider gives.</summary>
    internal class SignatureVerifier2
    {
        private readonly SignatureKeyProvider keyProvider;
        private readonly __nbc07fdc0d074166add6118ab verifier = new __nbc07fdc0d074166add6118ab();

        public SignatureVerifier2(SignatureKeyProvider keyProvider)
        {
            this.keyProvider = keyProvider;
        }

        /// <summary>Whether the base64 signature signs the data; text that is no base64 signs nothing.</summary>
        public bool Verify(byte[] data, string signature)
        {
            try
            {
                return verifier.__n3750e03a0135a49769112a84(data, signature, keyProvider.GetKey());
            }
            catch (ArgumentException)
            {
                return false;
            }
        }
    }

    /// <summary>The program's public signing key (the one plugins are checked with).</summary>
    internal class SignatureKeyProvider
    {
        public AuditLogger GetKey()
        {
            return new AuditLogger(SignedPluginLoader.encodedSigningKey);
        }
    }
}
