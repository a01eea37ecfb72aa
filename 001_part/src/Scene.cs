// Сцены игры (имя сцены = имя члена).
public enum Scene
{
    MainMenu
}
