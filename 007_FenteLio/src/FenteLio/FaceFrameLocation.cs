namespace FenteLio
{
    /// <summary>
    /// Default placement of the face frame in pixels, so by default it spans x 60 to 260 and y 40
    /// to 200.
    /// </summary>
    class FaceFrameLocation
    {
        /// <summary>
        /// default position of Face Frame
        /// </summary>
        public const int X = 60;
        /// <summary>
        /// default position of face Frame
        /// </summary>
        public const int Y = 40;
        /// <summary>
        /// default width of face Frame
        /// </summary>
        public const int WIDTH = 200;
        /// <summary>
        /// default height of face Frame
        /// </summary>
        public const int HEIGHT = 160;
    }
}
