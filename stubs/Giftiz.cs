// Stand-in for GiftizBinding (the Giftiz ads plugin): there is no ad service, so the button has no status.
public class GiftizBinding
{
    public enum GiftizButtonState { NoStatus, Naked, Badge, Warning }

    public static GiftizButtonState giftizButtonState = GiftizButtonState.NoStatus;

    public static void buttonClicked() { }
}
