namespace Sharp.Infra.Common
{
    /// <summary>
    /// An item shown in a list by the text of DisplayMember.
    /// </summary>
    public interface IDisplayableMember
    {
        string DisplayMember { get; }

        /// <summary>
        /// Raises the change of DisplayMember, so the list shows its new text.
        /// </summary>
        void RefreshDisplay();
    }
}
