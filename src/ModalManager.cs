/// <summary>
/// Owner of the purchase modal, told when it closes.
/// </summary>
public interface ModalManager
{
    void hidePurchaseModal(bool withConfirm, bool autoPlay);
}

public delegate void ConfirmDelegate();

public delegate void CancelDelegate();
