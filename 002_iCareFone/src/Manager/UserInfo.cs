/*
 * Plain data holder with seven settable properties and no logic, so nothing here checks or links
 * the values.
 */
namespace iCareFone.Manager
{
    /// <summary>
    /// One row of the User table.
    /// </summary>
    public class UserInfo
    {
        public string Name { get; set; }

        public string Code { get; set; }

        public int Level { get; set; }

        public string RegisterTime { get; set; }

        public bool Effective { get; set; }

        public int LimitTime { get; set; }

        public int LimitCount { get; set; }
    }
}
