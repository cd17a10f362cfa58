namespace App.Web
{
    static class Bootstrap
    {
        /// <summary>
        /// Reads both samples, which first runs Document's static field initializers.
        /// </summary>
        static Bootstrap()
        {
            string example = Document.example;
            string fstuple = Document.fstuple;
        }
    }
}
