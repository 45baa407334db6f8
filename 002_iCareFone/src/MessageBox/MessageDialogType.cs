namespace iCareFone.MessageBox
{
    /// <summary>
    /// Which of MessageDialog's templates shows the message.
    /// </summary>
    public enum MessageDialogType
    {
        None,
        QuestionWithOKTemplate,
        QuestionWithOKCancelTemplate,
        InformationWithOKTemplate,
        QuestionWithYesNoTemplate
    }

    /// <summary>
    /// The button that closed a MessageDialog; None when it was closed otherwise.
    /// </summary>
    public enum MessageDialogResult
    {
        None,
        OK,
        Cancel,
        Yes,
        No
    }
}
