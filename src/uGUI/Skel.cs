namespace uGUI
{
    public class uGUIMenu { }
    public class TextInputMenu { }
    public class uGUIObject { }
    public enum MenuID { }
    public class CharaStatus { }
    public class ItemData { }
    public class WeaponData { }
    public class Board { }
    public class Node { }
    public class POINT { }
    public class RebornData { }
}
