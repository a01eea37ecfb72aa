namespace DZTimeScale
{
    // Ограничение скорости времени; действует самое низкое из добавленных.
    public class TimeScaleLimit
    {
        public TimeScaleLimit(float scale)
        {
            Scale = scale;
        }

        public float Scale { get; private set; }
    }
}
