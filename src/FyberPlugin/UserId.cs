namespace FyberPlugin
{
    /// <summary>
    /// The user's internet connection type.
    /// </summary>
    public enum UserConnection
    {
        /// <summary>
        /// Values are explicit, so reordering members keeps their integers.
        /// </summary>
        wifi = 0,
        three_g = 1,
    }

    /// <summary>
    /// The user's education level.
    /// </summary>
    public enum UserEducation
    {
        other = 0,
        none = 1,
        high_school = 2,
        in_college = 3,
        some_college = 4,
        associates = 5,
        bachelors = 6,
        masters = 7,
        doctorate = 8,
    }

    /// <summary>
    /// The user's ethnicity.
    /// </summary>
    public enum UserEthnicity
    {
        /// <summary>
        /// 0 is asian, so an unset field reads as asian, not other.
        /// </summary>
        asian = 0,
        black = 1,
        hispanic = 2,
        indian = 3,
        middle_eastern = 4,
        native_american = 5,
        pacific_islander = 6,
        white = 7,
        other = 8,
    }

    /// <summary>
    /// The user's gender.
    /// </summary>
    public enum UserGender
    {
        male = 0,
        female = 1,
        other = 2,
    }

    /// <summary>
    /// The user's marital status.
    /// </summary>
    public enum UserMaritalStatus
    {
        single = 0,
        relationship = 1,
        married = 2,
        divorced = 3,
        engaged = 4,
    }

    /// <summary>
    /// The user's sexual orientation.
    /// </summary>
    public enum UserSexualOrientation
    {
        /// <summary>
        /// unknown is 3, not 0, so an unset field reads as straight. In the other enums, 0 is
        /// likewise a real answer.
        /// </summary>
        straight = 0,
        bisexual = 1,
        gay = 2,
        unknown = 3,
    }
}
